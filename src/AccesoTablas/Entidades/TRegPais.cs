namespace WELVAVEX.AccesoTablas
{
    public class TRegPais
    {
    }
}
