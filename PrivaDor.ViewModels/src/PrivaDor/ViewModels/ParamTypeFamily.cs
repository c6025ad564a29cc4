namespace PrivaDor.ViewModels
{
    /// <summary>
    /// Plain parameters send their value as a string; sdTF parameters (the model's s-types) send
    /// it as an uploaded sdTF asset.
    /// </summary>
    public enum ParamTypeFamily
    {
        Param,
        SdtfParam
    }
}
