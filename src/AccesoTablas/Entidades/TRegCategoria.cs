namespace WELVAVEX.AccesoTablas
{
    public class TRegCategoria
    {
    }
}
