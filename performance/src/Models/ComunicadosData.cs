namespace performance.Models
{
    /// <summary>
    /// Body of ComunicadosReponse; nothing in the app reads it.
    /// </summary>
    public class ComunicadosData
    {
    }
}
