/*
 * Stores each sequence step's comment and X/Y cell position in a module data dictionary and makes
 * the comments searchable. The factory creates the dictionary and wraps it in MSEInstanceData,
 * whose setters work only if the wrapper was created for modification. For search, the factory
 * walks breadth-first from a root object through the modules placed in its multi-slots and builds
 * one text block for each step it finds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
public class MSEInstanceDataFactory : IModuleInstanceDataFactory2
{
  /// <summary>
  /// Key of this data; DataId returns it, and the search walk uses it to read each object's step
  /// data.
  /// </summary>
  public static string m_sDataID = "MSEData";

  public string DataId
  {
    get { return m_sDataID; }    
  }


  public IModuleDataElem CreateElem(IModuleDataElemFactory def)
  {
    return def.CreateDict();
  }

  /// <summary>
  /// The element is taken as the dictionary that CreateElem makes; bIsToModify decides whether the
  /// wrapper's setters may write.
  /// </summary>
  public IInstanceData Create(IModuleDataElemFactory def, IModuleDataElem e, bool bIsToModify)
  {
    return new MSEInstanceData(def, e as IModuleDataDictW, bIsToModify);
  }

  
  /// --- Intelligent Search: searchable texts probably not separated but of standard occurence ---
  public IDictionary<Guid, SearchableTextBlock[]> GetSearchableTextBlocks(IInstanceData data,
    IModuleInstanceObject mio)
  {
    Dictionary<Guid, SearchableTextBlock[]> ret = new Dictionary<Guid, SearchableTextBlock[]>();
    if (MSEH.IsRoot(mio))
    {
        List<SearchableTextBlock> lstStep = new List<SearchableTextBlock>();

        // The list serves as the queue: the index loop reads entries while the slot scan appends
        // to it, so the walk ends when no new modules are added.
        var queue = new List<IModuleInstanceObject>(Fun.Tuple(new[] { mio }));
        for (int i = 0; i < queue.Count; i++)
        {
            var cur = queue[i];

            IMSEInstanceData mloc = cur.GetInstanceData(ModuleStepExtension.SPrefix, DataId) as IMSEInstanceData;
            // An object without step data adds no block, and its slots are not scanned, so modules
            // below it are not reached.
            if (mloc == null)
                continue;

            SearchableTextBlock ret2;
            ret2 = new SearchableTextBlock();
            StringBuilder sb = new StringBuilder();

            // Packs the low 12 bits of X above those of Y: X=3, Y=5 gives (3<<12)+5 = 12293; a
            // coordinate of 4096 or more wraps into 0..4095.
            ret2.PositionIds = new long[] { (uint)(((mloc.XCellPosition & 0xFFF) << 12) + (mloc.YCellPosition & 0xFFF)) };
            // The builder is still empty here, so the offset is always 0.
            ret2.PositionOffsets = new[] { sb.ToString().Length };

            sb.AppendLine(mloc.SequenceStepComment != null ? mloc.SequenceStepComment : string.Empty);

            ret2.Text = sb.ToString();
            lstStep.Add(ret2);

            // Only multi-slots are followed, and only targeted modules with Normal or HostAgent
            // ownership are queued.
            foreach (var slot in cur.Slots.OfType<ISlotInstance2>().Where(slot => OH.IsMultiSlot(OH.Resolve<IModuleSlotObject>(Common.PrimaryProject().Handle, slot.InstanceGuid))))
            {
                foreach (var module in slot.Modules)
                {
                    if (module.Target != null && (module.Ownership == ESlotOwnership.Normal || module.Ownership == ESlotOwnership.HostAgent))
                    {
                        queue.Add(OH.Resolve<IModuleInstanceObject>(cur.MetaObject.ProjectHandle, module.Target.InstanceGuid));
                    }
                }
            }

        }
        ret.Add(ModuleStepEditorFactory.TheGuid, lstStep.ToArray());
        return ret;
    }
    ret.Add(ModuleStepEditorFactory.TheGuid, new SearchableTextBlock[0]); // empty for non-root mios
    return ret;         
  }
}



public class MSEInstanceData : IMSEInstanceData
{
  readonly IModuleDataDictW m_Dict;
  readonly IModuleDataElemFactory m_Def;
  readonly bool m_bToModify;

  public MSEInstanceData(IModuleDataElemFactory def, IModuleDataDictW e, bool toModify)
  {
    m_Def = def;
    m_Dict     = e;
    m_bToModify = toModify;    
  }

  public string SequenceStepComment
  {
    get
    {
        IModuleDataItem v = m_Dict.Get("StepComment") as IModuleDataItem;
        // A missing entry reads as an empty comment; the X and Y getters likewise read a missing
        // entry as 0.
        return v == null ? "" : (string)v.Value;
    }
    set
    {
        // Checked before the write, so a read-only wrapper throws InvalidOperationException and
        // the dictionary stays unchanged.
        AssertIsToModify();
        m_Dict.Set("StepComment", m_Def.CreateItem(value));       
    }
  }

  public int XCellPosition
  {
      get
      {
          IModuleDataItem v = m_Dict.Get("StepCellPositionX") as IModuleDataItem;
          return v == null ? 0 : (int)v.Value;
      }
      set
      {
          AssertIsToModify();
          m_Dict.Set("StepCellPositionX", m_Def.CreateItem(value));
      }
  }

  public int YCellPosition
  {
      get
      {
          IModuleDataItem v = m_Dict.Get("StepCellPositionY") as IModuleDataItem;
          return v == null ? 0 : (int)v.Value;
      }
      set
      {
          AssertIsToModify();
          m_Dict.Set("StepCellPositionY", m_Def.CreateItem(value));
      }
  }

  public IInstanceDataDiff Diff(ICompileInfo ci, IModule md)
  {
    // The returned diff never asks for a change, gives no warning and returns a null undo action.
    return new MSEInstanceDataDiff();
  }


  private void AssertIsToModify()
  {
    if (!m_bToModify)
      throw new InvalidOperationException("Object is read-only");
  }

}

public class MSEInstanceDataDiff : IInstanceDataDiff
{
    public bool NeedsChange
    {
        get { return false; }
    }


    public string GetDataLossWarning()
    {
        return "";
    }


    public IUndoableAction Apply(IModuleInstance mi)
    {
        return null;
    }
}




} // namespace PELTELOR.ElreVia.ComposerSequenceEditor
