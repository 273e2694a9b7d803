namespace EvviZa.Views.Panels.Pipelines.Base
{
    /// <summary>
    /// A sorting line shown by PanelPipeline: its name, and what its open button does.
    /// </summary>
    public abstract class BasePipeline
    {
        public abstract string GetName();

        public abstract void DoOpenEvent();
    }
}
