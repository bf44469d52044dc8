/*
 * Wraps a file-I/O initialisation request as a command object. The constructor captures the
 * sequence, raw-file, method and simulation-file paths and marks the command INITIALIZED.
 * ExecuteCommand later hands these paths to an IFileIOProxy. After that call, Result holds what
 * the proxy's Initialize returned, and SequencePath holds the proxy's value instead of the one
 * passed in.
 */
using System.Diagnostics.CodeAnalysis;
using System;
namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
  // ---------------------------------------------------------------------------
  #region FileIO Command Classes
  internal class FileIOInitProxyCommand : IFileCommand
  {
    public Brimerel.LegacyMSDriver.CommandState CmdState { get; set; }

    public VICommunicationResult CommunicationResult { get; set; }

    public object Result { get; set; }

    public Exception CommunicationException { get; set; }

    private string m_sequencePath;
    public string SequencePath
    {
      get
      {
        return this.m_sequencePath;
      }
    }
    private string m_rawFilePath;
    public string RawFilePath
    {
      get
      {
        return this.m_rawFilePath;
      }
    }
    private string m_methodPath;
    public string MethodPath
    {
      get
      {
        return this.m_methodPath;
      }
    }
    private string m_simFileName;
    public string SimFileName
    {
      get
      {
        return this.m_simFileName;
      }
    }

    /// <summary>
    /// The paths are kept in private fields and exposed read-only, so only ExecuteCommand can
    /// change one of them afterwards.
    /// </summary>
    public FileIOInitProxyCommand(string sequencePath,
                                    string rawFilePath,
                                    string methodPath,
                                    string simFileName)
    {
      this.m_sequencePath = sequencePath;
      this.m_rawFilePath = rawFilePath;
      this.m_methodPath = methodPath;
      this.m_simFileName = simFileName;
      this.CmdState = CommandState.INITIALIZED;
    }

    public void ExecuteCommand(AcquisitionServiceEmulation.FileIOAccess.IFileIOProxy fileIOProxy)
    {
      // With no proxy, only CommunicationResult is set, and Result and the paths keep their
      // earlier values.
      if (fileIOProxy != null)
      {
        Result = fileIOProxy.Initialize(this.m_sequencePath, this.m_rawFilePath,
                                  this.m_methodPath, this.m_simFileName);

        // This is read after Initialize so that SequencePath reports the sequence path the proxy
        // ends up using.
        this.m_sequencePath = fileIOProxy.SequencePath;
      }
      else
      {
        this.CommunicationResult = VICommunicationResult.ControllerNotInstanciated;
      }
    }
  }
  #endregion
  // ---------------------------------------------------------------------------
}
