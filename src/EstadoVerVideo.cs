/// <summary>
/// Estado del video con recompensa.
/// </summary>
public enum EstadoVerVideo
{
    Disponible,
    Reproducido,
    PresioneVerVideo
}
