/*
 * Carries the positions and entries of an insertion or removal to listeners. The parameterless
 * constructor starts both lists empty. The other constructor then replaces them with the lists as
 * passed, so they are null if null is supplied.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Editor.UndoRedo
{
  using System;
  using System.Collections.Generic;

  using ALDARIO.ParameterModel;
  using ALDARIO.Combivis.Base.ParameterList.StorageModel;

  public class ParameterListInsertRemoveEventArgs : EventArgs
  {
    public ParameterListInsertRemoveEventArgs()
    {
      this.Entries = new List<IParameterListEntry>();
      this.Indices = new List<int>();
    }

    public ParameterListInsertRemoveEventArgs(IList<int> indices, IList<IParameterListEntry> parameters)
      : this()
    {
      this.Indices = indices;
      this.Entries = parameters;
    }

    public IList<int> Indices { get; set; }

    public IList<IParameterListEntry> Entries { get; set; }
  }
}
