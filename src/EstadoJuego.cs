/// <summary>
/// Estado de la carrera: normal en home y en carrera, pausado en la oferta de continuar,
/// avanzan mientras se reanuda, jugando para los autos que cruzan de carril.
/// </summary>
public enum EstadoJuego
{
    normal,
    pausado,
    jugando,
    avanzan
}
