/*
 * Request body for an image, built from an Image by encoding it as PNG and storing the bytes as
 * base64.
 */
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  public class ImageCreateDto
  {
    [JsonProperty("alias")]
    public string Alias { get; set; }

    [JsonProperty("alt")]
    public string AlternateText { get; set; }

    [JsonProperty("imageData")]
    public string ImageDataBase64 { get; set; }

    /// <summary>
    /// Alias and AlternateText stay null until set, and a null img throws on Save. Base64 turns
    /// every 3 bytes into 4 characters, so 300 PNG bytes give 400 characters.
    /// </summary>
    public ImageCreateDto(Image img)
    {
      using (MemoryStream m = new MemoryStream())
      {
        img.Save(m, ImageFormat.Png);
        byte[] imageBytes = m.ToArray();
        ImageDataBase64 = Convert.ToBase64String(imageBytes);
      }
    }
  }
}
