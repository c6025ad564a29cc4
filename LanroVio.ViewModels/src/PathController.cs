/*
 * Builds nested folder paths under the user's application data folder, recomputed on every access,
 * and returns file paths inside the deepest one after creating it.
 */
using System;
using System.IO;




namespace LanroVio.ViewModels
{
    public static class PathController
    {
        public static string AppData =>
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        public static string ElviDex => Path.Combine(AppData, "ElviDex");

        public static string Temp => Path.Combine(ElviDex, ("Temp"));

        public static string Definitions => Path.Combine(Temp, ("Definitions"));

        public static string GetSavePath(string filename)
        {
            // CreateDirectory also creates any missing parent folders and does nothing if the
            // folder already exists.
            Directory.CreateDirectory(PathController.Definitions);
            return Path.Combine(PathController.Definitions, filename);
        }


    }
}
