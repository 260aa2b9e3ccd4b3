namespace IXRARIX.SharedData.SOO2
{
    /// <summary>
    /// The base of the display controller a project holds beside its CAD controller; the project
    /// only keeps the reference.
    /// </summary>
    public abstract class BaseDisplayController
    {
    }
}
