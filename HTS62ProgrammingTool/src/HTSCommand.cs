using System;

namespace HTS62_Programming_Tool
{
    /// <summary>
    /// Receives the version read from a unit.
    /// </summary>
    public delegate void OnVersionNotifyDelegate(HTSVersion product);
    public delegate void RSErrorNotify(Exception error);

    #region IHTSCommand
    /// <summary>
    /// A command run over an open serial connection.
    /// </summary>
    public interface IHTSCommand
    {
        void Execute(RS232Manager rs232Connection);
    }
    #endregion
}
