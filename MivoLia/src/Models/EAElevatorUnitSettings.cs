namespace MivoLia.Models
{
    // Settings of an elevator unit; the plugin reads none of its members.
    public class EAElevatorUnitSettings
    {
    }
}
