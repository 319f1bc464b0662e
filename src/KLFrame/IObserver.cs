namespace KLFrame
{
    /// <summary>
    /// Receiver of the Observer event bus.
    /// </summary>
    public interface IObserver
    {
        void UniEventHandler(UniEventArgs arg);
    }
}
