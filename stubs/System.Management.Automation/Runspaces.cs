// Stand-in for PowerShell's runspaces and pipelines: a pipeline fails as soon as it runs, as no engine is present.
using System.Collections.ObjectModel;
using System.Linq;

namespace System.Management.Automation.Runspaces
{
    /// <summary>
    /// The states of a pipeline.
    /// </summary>
    public enum PipelineState
    {
        NotStarted,
        Running,
        Completed,
        Failed
    }

    /// <summary>
    /// Makes runspaces.
    /// </summary>
    public static class RunspaceFactory
    {
        /// <summary>
        /// Creates a runspace.
        /// </summary>
        public static Runspace CreateRunspace()
        {
            return new Runspace();
        }
    }

    /// <summary>
    /// Where scripts run.
    /// </summary>
    public class Runspace
    {
        /// <summary>
        /// Gets the proxy that sets the runspace's variables.
        /// </summary>
        public SessionStateProxy SessionStateProxy { get; } = new SessionStateProxy();

        /// <summary>
        /// Opens the runspace.
        /// </summary>
        public void Open()
        {
        }

        /// <summary>
        /// Creates a pipeline that runs the script.
        /// </summary>
        public Pipeline CreatePipeline(string command)
        {
            return new Pipeline();
        }
    }

    /// <summary>
    /// Runs a script and the commands added after it.
    /// </summary>
    public class Pipeline
    {
        /// <summary>
        /// Raised when the pipeline's state changes.
        /// </summary>
        public event EventHandler<PipelineStateEventArgs> StateChanged;

        /// <summary>
        /// Gets the commands run after the script.
        /// </summary>
        public Collection<string> Commands { get; } = new Collection<string>();

        /// <summary>
        /// Gets the output.
        /// </summary>
        public PipelineReader<PSObject> Output { get; } = new PipelineReader<PSObject>();

        /// <summary>
        /// Gets the errors.
        /// </summary>
        public PipelineReader<object> Error { get; } = new PipelineReader<object>();

        /// <summary>
        /// Gets the pipeline's state.
        /// </summary>
        public PipelineStateInfo PipelineStateInfo { get; private set; } = new PipelineStateInfo(PipelineState.NotStarted, null);

        /// <summary>
        /// Runs the pipeline, which fails for want of an engine.
        /// </summary>
        public void InvokeAsync()
        {
            this.SetState(PipelineState.Running, null);
            this.SetState(PipelineState.Failed, new NotSupportedException("No PowerShell engine is present."));
        }

        private void SetState(PipelineState state, Exception reason)
        {
            this.PipelineStateInfo = new PipelineStateInfo(state, reason);
            this.StateChanged?.Invoke(this, new PipelineStateEventArgs(this.PipelineStateInfo));
        }
    }

    /// <summary>
    /// Reads what a pipeline wrote.
    /// </summary>
    public class PipelineReader<T> : Collection<T>
    {
        /// <summary>
        /// Takes everything written so far.
        /// </summary>
        public Collection<T> ReadToEnd()
        {
            var items = new Collection<T>(this.ToList());
            this.Clear();
            return items;
        }
    }

    /// <summary>
    /// A pipeline's state and why it was reached.
    /// </summary>
    public class PipelineStateInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PipelineStateInfo" /> class.
        /// </summary>
        public PipelineStateInfo(PipelineState state, Exception reason)
        {
            this.State = state;
            this.Reason = reason;
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public PipelineState State { get; }

        /// <summary>
        /// Gets the error that led to the state, if any.
        /// </summary>
        public Exception Reason { get; }
    }

    /// <summary>
    /// Data of the StateChanged event.
    /// </summary>
    public class PipelineStateEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PipelineStateEventArgs" /> class.
        /// </summary>
        public PipelineStateEventArgs(PipelineStateInfo pipelineStateInfo)
        {
            this.PipelineStateInfo = pipelineStateInfo;
        }

        /// <summary>
        /// Gets the new state.
        /// </summary>
        public PipelineStateInfo PipelineStateInfo { get; }
    }
}
