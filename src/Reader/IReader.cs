namespace Milanix.Reader
{
    using System.Collections.Generic;
    using Milanix.Device;

    /// <summary>
    /// An RFID reader: once started it reports the tags of each inventory round until stopped.
    /// </summary>
    public interface IReader : IDevice
    {
        /// <summary>
        /// Gets whether the reader is running inventory rounds.
        /// </summary>
        bool IsStarted { get; }

        /// <summary>
        /// Starts the inventory rounds.
        /// </summary>
        /// <returns>true on success, otherwise false.</returns>
        bool Start();

        /// <summary>
        /// Stops the inventory rounds.
        /// </summary>
        /// <returns>true on success, otherwise false.</returns>
        bool Stop();

        /// <summary>
        /// Applies the reader's settings.
        /// </summary>
        /// <returns>true when the reader takes the settings, otherwise false.</returns>
        bool SetConfig(IReaderConfig readerConfig);

        /// <summary>
        /// Applies the reader's settings given as JSON.
        /// </summary>
        /// <returns>true when the reader takes the settings, otherwise false.</returns>
        bool SetConfig(string jsonConfig);

        /// <summary>
        /// Turns the trigger of a GPI port on or off.
        /// </summary>
        bool SetGPITrigger(bool enabled, int port);

        /// <summary>
        /// Turns a GPO port on or off.
        /// </summary>
        bool SetGPO(int port, bool on);

        /// <summary>
        /// Raised with the tags of each inventory round.
        /// </summary>
        event ReaderTagsReportedEventHandler TagsReported;

        /// <summary>
        /// Raised when the reader has started.
        /// </summary>
        event ReaderEventHandler ReaderStarted;

        /// <summary>
        /// Raised when the reader has stopped.
        /// </summary>
        event ReaderEventHandler ReaderStopped;
    }

    /// <summary>
    /// The settings of a reader; each reader plug-in has its own.
    /// </summary>
    public interface IReaderConfig
    {
    }

    public delegate void ReaderTagsReportedEventHandler(IReader reader, List<Tag> tags);

    public delegate void ReaderEventHandler(IReader reader);
}
