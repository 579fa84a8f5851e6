namespace WELVAVEX.AccesoTablas
{
    public class TRegAreas
    {
    }
}
