namespace IXRARIX.BaseDesigner
{
    /// <summary>What every designer window is; BaseDesigner carries the whole contract itself.</summary>
    public interface IBaseDesigner
    {
    }
}
