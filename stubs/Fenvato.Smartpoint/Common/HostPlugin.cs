// Stand-in for the host SDK's plug-in base class; the host calls Execute on the plug-ins it loads.
namespace Fenvato.Smartpoint.Common
{
    /// <summary>
    /// Base class of the plug-ins that the host runs.
    /// </summary>
    public abstract class HostPlugin
    {
        /// <summary>
        /// Runs the plug-in's code.
        /// </summary>
        public virtual void Execute()
        {
        }
    }
}
