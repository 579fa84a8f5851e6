namespace WELVAVEX.AccesoTablas
{
    public class TRegTipoJornada
    {
    }
}
