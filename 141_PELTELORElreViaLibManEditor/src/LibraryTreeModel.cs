/*
 * Feeds the library manager's libraries into a tree table as root nodes and computes each
 * library's status for display. Reload rebuilds the roots from the library manager reached through
 * the control and, when given a certificate, first resets expiry flags and recomputes status.
 * UpdateLibraryInfos clears the shared LibInfoTable, then recursively collects an info record for
 * each library and its dependencies, deriving load, signature and error state and carrying
 * missing, error and unsigned flags up to parents. Child nodes of every root are invalidated after
 * each refresh, so they are rebuilt against the new table.
 */
namespace PELTELOR.ElreVia.LibManEditor
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Security.Cryptography.X509Certificates;
   using System.Windows.Forms;
   using PELTELOR.ElreVia.Controls;
   using PELTELOR.ElreVia.Controls.Controls;
   using PELTELOR.ElreVia.LibManObject;
   using PELTELOR.ElreVia.Utilities;

   internal class LibraryTreeModel : AbstractTreeTableModel
   {
      public LibraryTreeModel(LibManControl control)
      {
         if (control == null)
         {
            throw new ArgumentNullException("control");
         }

         _control = control;

         UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnName"), HorizontalAlignment.Left, LibraryNameTreeTableViewRenderer.Singleton, IconTextBoxTreeTableViewEditor.TextBox, false);
         UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnNamespace"), HorizontalAlignment.Left, new LibraryNamespaceTreeTableViewRenderer(this), TextBoxTreeTableViewEditor.TextBox, false);
         // The effective-version column exists only when simplified library handling is off, so
         // the model has two or three columns.
         if (!Common.EnableSimplifiedLibraryHandling)
         {
             UnderlyingModel.AddColumn(
                APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnEffectiveVersion"),
                HorizontalAlignment.Left,
                new LibraryEffectiveVersionTreeTableViewRenderer(this),
                TextBoxTreeTableViewEditor.TextBox,
                false);
         }
      }

      /// <summary>
      /// Finds the managed library behind an item, directly for managed items or through the
      /// effective resolution for placeholders, and passes it with the certificate to
      /// Common.ResetExpiredFlag; for any other item null is passed.
      /// </summary>
      private void ProcessTrustedCertificate(X509Certificate2 cert, ILibManItem item)
      {
         if (cert != null)
         {
            IManagedLibrary mLib = null;
            var mLibManItem = item as IManagedLibManItem2;
            if (mLibManItem == null)
            {
               var phLibItem = item as IPlaceholderLibManItem;
               if (phLibItem != null)
                  mLib = phLibItem.EffectiveResolution;
            }
            else
               mLib = mLibManItem.ManagedLibrary;

            Common.ResetExpiredFlag(cert, mLib);

         }
      }

      public void Reload(X509Certificate2 cert)
      {
         // Roots are cleared first, so repeated reloads do not duplicate nodes.
         UnderlyingModel.ClearRootNodes();

         foreach (ILibManItem li in GetLibManObject())
         {
             ProcessTrustedCertificate(cert, li);
             // Nodes are added unsorted, and the list is sorted once at the end.
             AddItem(li.Id, false);
         }
         // Infos are recomputed here only when a certificate is given; otherwise the table from
         // the previous update is kept.
         if (cert != null)
         {
            bool dummy;
            UpdateLibraryInfos(true, out dummy);
         }
            

         Sort(null, false, LibraryTreeNodeComparer.Instance);
      }

      public void AddItem(long nItemId, bool sort)
      {
         LibraryTreeNode ltn = new LibraryTreeNode(this, null, nItemId);
         LibraryTreeNodeData data = ltn.GetNodeData();

         // A system library is shown when system libraries are not hidden, or when its info
         // reports an error, so hidden system libraries still show their problems.
         if (!data.SystemLibrary || !Common.HideSystemLibraries)
            UnderlyingModel.AddRootNode(ltn);
         else if (data.Info.ErrorState != LibraryErrorState.NoError)
            UnderlyingModel.AddRootNode(ltn);

         if (sort)
         {
            Sort(null, false, LibraryTreeNodeComparer.Instance);
         }
      }

      public void ModifyItem(long nItemId)
      {
         // Only root nodes are searched, and the first match raises a change event carrying its
         // index.
         int nCount = UnderlyingModel.Sentinel.ChildCount;
         for (int i = 0; i < nCount; ++i)
         {
            LibraryTreeNode ltn = UnderlyingModel.Sentinel.GetChild(i) as LibraryTreeNode;
            System.Diagnostics.Debug.Assert(ltn != null);

            if (ltn.ItemId == nItemId)
            {
               RaiseChanged(new TreeTableModelEventArgs(null, i, ltn));
               break;
            }
         }
      }

      public LibraryTreeNode RemoveItem(long nItemId)
      {
         int nCount = UnderlyingModel.Sentinel.ChildCount;
         // After removing a root, returns the neighbour now at that index, else the one before it,
         // else null. Example: removing index 2 of three roots leaves two, so index 1 is returned.
         for (int i = nCount - 1; i >= 0; --i)
         {
            LibraryTreeNode ltn = UnderlyingModel.Sentinel.GetChild(i) as LibraryTreeNode;
            System.Diagnostics.Debug.Assert(ltn != null);

            if (ltn.ItemId == nItemId)
            {
               UnderlyingModel.RemoveRootNode(i);

               if (i < UnderlyingModel.Sentinel.ChildCount)
               {
                  return UnderlyingModel.Sentinel.GetChild(i) as LibraryTreeNode;
               }
               else if(i > 0)
               {
                  return UnderlyingModel.Sentinel.GetChild(i - 1) as LibraryTreeNode;
               }
               else
               {
                  return null;
               }

            }
         }

         return null;
      }

      /// <summary>
      /// Each level checks all direct children before descending into any of them, and the visited
      /// set is shared across the whole search.
      /// </summary>
      public LibraryTreeNode FindNode(long nItemId)
      {
         var visitedItems = new LHashSet<long>();
         return FindNode(null, nItemId, visitedItems);
      }

      private LibraryTreeNode FindNode(ITreeTableNode parentNode, long nItemId, ISet<long> visitedItemIds)
      {
         if(parentNode==null)
             parentNode = UnderlyingModel.Sentinel;

         for (int i = 0; i < parentNode.ChildCount; ++i)
         {
            LibraryTreeNode ltn = parentNode.GetChild(i) as LibraryTreeNode;

            if (ltn != null && ltn.ItemId == nItemId)
            {
               return ltn;
            }
         }

         for (int i = 0; i < parentNode.ChildCount; ++i)
         {
            LibraryTreeNode ltn = parentNode.GetChild(i) as LibraryTreeNode;
            
            // The shared visited set skips an item id that repeats; the search then goes on with
            // the next sibling.
            if (!visitedItemIds.Contains(ltn.ItemId))
            {
                visitedItemIds.Add(ltn.ItemId);
            }
            else
            {
                //Probably a circular reference loop
                continue;
            }
            
            if (ltn != null && ltn.ItemId == nItemId)
            {
               return ltn;
            }
            
            // Descends into this child; the first match anywhere in its subtree wins over later
            // siblings.
            ltn = FindNode(ltn, nItemId, visitedItemIds);
            if (ltn != null)
            {
               return ltn;
            }
         }

         return null;
      }

      internal ILibManObject GetLibManObject()
      {
         return _control.GetLibManObject(false);
      }


      /// <summary>
      /// Uses the richest load interface present: ILibManItem4 with the resolution context, then
      /// ILibManItem2's TryLoad, then plain Load. Returns true unless Load or the context-based
      /// TryLoad throws; TryLoad's own return value is not consulted.
      /// </summary>
      private static bool AssertLoaded(ILibraryResolutionContext ctx, ILibManItem lmi)
      {
         bool wasUnloaded = false;

         var lmi4 = lmi as ILibManItem4;
         var lmi2 = lmi as ILibManItem2;


         if (lmi4 == null)
         {
            if (lmi2 == null)
            {
               try
               {
                  lmi.Load();
                  wasUnloaded = true;
               }
               catch { }
            }
            else
            {
               lmi2.TryLoad();
               wasUnloaded = true;
            }
         }
         else
         {
            try
            {
               lmi4.TryLoad(ctx);
               wasUnloaded = true;
            }
            catch (ApplicationException ex)
            {
               APEnvironment.MessageService.Error(ex.Message, "AssertLoadedFailed");
            }
         }

         return wasUnloaded;
      }
      /// <summary>
      /// Resolves the library in order: IManagedLibManItem2 through the context, then
      /// IManagedLibManItem's ManagedLibrary, then a placeholder's effective resolution. Only
      /// placeholders set explicitlyRedirected, and only IPlaceholderLibManItem5 supplies the
      /// per-device map. All outputs are reset first, so an unmatched item yields null, null and
      /// false.
      /// </summary>
      private static void GetEffectiveManagedLibrary(
          ILibraryResolutionContext ctx,
          ILibManItem lmi,
          out IManagedLibrary managedLibrary,
          out IDictionary<Guid, string> resolutionByDevice,
          out bool explicitlyRedirected)
      {
         managedLibrary = null;
         resolutionByDevice = null;
         explicitlyRedirected = false;
         var mLibManItem3 = lmi as IManagedLibManItem2;
         if (mLibManItem3 != null)
            managedLibrary = mLibManItem3.GetManagedLibrary(ctx);
         else
         {
            var mLibManItem = lmi as IManagedLibManItem;
            if (mLibManItem != null)
               managedLibrary = mLibManItem.ManagedLibrary;
            else
            {
               var phLibItem = lmi as IPlaceholderLibManItem;
               if (phLibItem != null)
               {
                   explicitlyRedirected = lmi is IPlaceholderLibManItem4 && ((IPlaceholderLibManItem4) lmi).RedirectedResolution;
                   managedLibrary = phLibItem.EffectiveResolution;
                   var phLibItem2 = lmi as IPlaceholderLibManItem5;
                  if (phLibItem2 != null)
                  {
                     resolutionByDevice = phLibItem2.GetDeviceResolutions(ctx);

                     UnresolvedByDeviceIsResolvedByPoolRedirection(managedLibrary, resolutionByDevice, explicitlyRedirected);
                  }
               }
            }
         }
      }

      /// <summary>
      /// When the placeholder is explicitly redirected, device entries with a null or empty
      /// resolution are filled with the redirected library's display name. Example: {d1: "", d2:
      /// "X"} redirected to a library named Y becomes {d1: "Y", d2: "X"}.
      /// </summary>
      private static void UnresolvedByDeviceIsResolvedByPoolRedirection(IManagedLibrary redirectedResolution,
          IDictionary<Guid, string> resolutionByDevice, bool explicitlyRedirected)
      {
          if (explicitlyRedirected && resolutionByDevice != null)
          {
              // The keys are copied with ToArray first, because writing to the dictionary while
              // enumerating it would invalidate the enumerator.
              foreach (var undefDevice in resolutionByDevice.Where(kv => string.IsNullOrEmpty(kv.Value))
                  .Select(kv => kv.Key).ToArray())
                  resolutionByDevice[undefDevice] = redirectedResolution.DisplayName;
            }
         }

      /// <summary>
      /// Checks in a fixed order: failed verification gives Tampered, and an incomplete library
      /// gives Unavailable. Without a file reference the item is UnavailableOptional,
      /// UnavailableNotRequired or Unavailable. With one, a failing license check gives Unlicensed;
      /// otherwise the state is Available, raised to SignedLegacy for a verified library without a
      /// certificate or to SignedWithCertificate for a verified one whose certificate is neither
      /// untrusted self-signed nor expired.
      /// </summary>
      private static LibraryState GetLibraryState(ILibraryResolutionContext ctx, ILibManItem lmi, IManagedLibrary managedLibrary)
      {
         LibraryState state = LibraryState.Unknown;

         var mLib6 = managedLibrary as IManagedLibrary6;
         var mLib8 = managedLibrary as IManagedLibrary8;

         if (mLib6 != null && mLib6.SupportsVerification && !((IManagedLibrary4) mLib6).IsVerified())
         {
            state = LibraryState.Tampered;
            return state;
            }

         if (mLib8 != null && mLib8.Incomplete)
         {
            return LibraryState.Unavailable;
         }

         if (lmi.FileReference == null)
         {
            var phLmi = lmi as IPlaceholderLibManItem3;

            var attrs = ExtendedLibManItemAttributes.CreateFromItem(lmi);

            // Optional takes precedence over the placeholder's not-required flag.
            if (attrs.Optional)
            {
               state = LibraryState.UnavailableOptional;
            }
            else if (phLmi != null && phLmi.ResolutionNotRequired)
            {
               state = LibraryState.UnavailableNotRequired;
            }
            else
            {
               state = LibraryState.Unavailable;
            }

         }
         else
         {
            ILibraryLicenseInfo li = (managedLibrary is IManagedLibrary5) ? ((IManagedLibrary5)managedLibrary).RequiredLicenseInfo : null;

            if (li != null && (!li.CheckLicense()))
            {
               state = LibraryState.Unlicensed;
            }
            else
            {
               state = LibraryState.Available;

               if (mLib6 != null && mLib6.SupportsVerification && ((IManagedLibrary4)mLib6).IsVerified())
               {
                  if (mLib6.Certificate == null)
                  {
                     state = LibraryState.SignedLegacy;
                  }
                  else
                  {
                     bool isSelfSigned = APEnvironment.SecurityMgr.IsUntrustedSelfSignedCertificate(mLib6.Certificate);
                     bool isExpired = mLib6.IsCertificateExpired;

                     // An untrusted self-signed or expired certificate leaves the state at
                     // Available.
                     if (isSelfSigned || isExpired)
                     {
                       //self signed or expired signature -> do not change state -> unsigned
                     }
                     else
                     {
                       state = LibraryState.SignedWithCertificate;
                     }
                  }
               }

            }
         }

         return state;
      }

      /// <summary>
      /// With simplified handling and a resolved library the text is title and company; a
      /// placeholder whose device resolutions disagree shows its placeholder name with the
      /// multiple-values text; any other item uses its own ToString. Example: {d1: "A", d2: "A"}
      /// keeps the default text, while {d1: "A", d2: "B"} shows multiple values.
      /// </summary>
      private static string GetLibraryNodeText(ILibraryResolutionContext ctx, ILibManItem lmi,
          IManagedLibrary managedLibrary, IDictionary<Guid, string> resolutionByDevice)
      {
         if (Common.EnableSimplifiedLibraryHandling && managedLibrary != null)
         {
            return string.Format("{0} ({1})", managedLibrary.Title, managedLibrary.Company);
         }

         if (lmi is IPlaceholderLibManItem &&
             resolutionByDevice != null &&
             resolutionByDevice.Values.Distinct().Count() > 1)
         {
            return string.Format("{0} = {1}", ((IPlaceholderLibManItem) lmi).PlaceholderName, Strings.MultipleValues);
         }

         return lmi.ToString();
      }

      /// <summary>
      /// Prefers the resolved library's display name, then a managed item's name. For a placeholder
      /// it takes the trimmed text after the first '=' in its ToString and returns it only if
      /// Common.ParseDisplayName accepts it; every other case returns null.
      /// </summary>
      private static string GetLibraryDisplayName(ILibManItem lmi, IManagedLibrary managedLibrary)
      {
         if (managedLibrary != null)
         {
            return managedLibrary.DisplayName;
         }

         if (lmi is IManagedLibManItem)
         {
            return ((IManagedLibManItem)lmi).Name;
         }

         var placeHolderLmi = lmi as IPlaceholderLibManItem;
         if (placeHolderLmi != null)
         {
            // try to get the name from the display name
            var libMgrStr = placeHolderLmi.ToString();
            var firstSeperator = libMgrStr.IndexOf('=');
            // The separator must not be the last character, so some text remains to parse.
            if (firstSeperator >= 0 && firstSeperator + 1 < libMgrStr.Length)
            {
               var name = libMgrStr.Substring(firstSeperator + 1).Trim();
               var parseSucceeded = Common.ParseDisplayName(name, out var lmiName, out var version, out var extensionText);
               return parseSucceeded ? name : null;
            }

            return null;
         }

         return null;
      }

      /// <summary>
      /// Rebuilds the whole table from scratch with a fresh resolution context; atLeastOneIsMissing
      /// reports whether any library or dependency was found missing.
      /// </summary>
      public void UpdateLibraryInfos(bool refreshTreeImmediately, out bool atLeastOneIsMissing)
      {
         LibInfoTable.Clear();

         atLeastOneIsMissing = false;
         bool atLeastOneHasErrors = false;
         bool atLeastOneLibraryIsUnsigned = false;
         ILibraryResolutionContext ctx = APEnvironment.LibraryLoader.CreateResolutionContext();

         ILibManObject libMan = GetLibManObject();
         // When the library manager is not under a device, the pool's device-resolved items are
         // added as well; Union also drops duplicates by the items' default equality.
         bool libmanIsInPOU = !_control.IsLibManUnderDevice(libMan);
         IEnumerable<ILibManItem> allLibs = libMan.GetAllLibraries(false);
         var poolLibMan = libMan as ILibManObject10;
         if (poolLibMan != null && libmanIsInPOU)
             allLibs = allLibs.Union(poolLibMan.GetAllDeviceResolvedItems(ctx));

         CollectLibraryInfos(ctx, allLibs, LibInfoTable,
             ref atLeastOneIsMissing, ref atLeastOneHasErrors,
             ref atLeastOneLibraryIsUnsigned, isInPool: libmanIsInPOU);

         // Child nodes of each root are invalidated so they are rebuilt from the new infos.
         for (int i = 0; i < Sentinel.ChildCount; ++i)
         {
            (Sentinel.GetChild(i) as LibraryTreeNode)?.InvalidateChildNodes();
         }

         // With false, no structure change is raised here, and the view is not told of the new
         // data by this call.
         if (refreshTreeImmediately)
         {
            RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
         }
      }

      /// <summary>
      /// The returned flag turns true as soon as any item is seen, so it is true exactly when the
      /// sequence is non-empty, and parents store it as HasChildren. Missing and error flags are
      /// only ever set, while the unsigned flag is overwritten at the end.
      /// </summary>
      private static bool CollectLibraryInfos(ILibraryResolutionContext ctx, IEnumerable<ILibManItem> items, LibraryInfoTable linfotable,
         ref bool atLeastOneIsMissing, ref bool atLeastOneHasErrors, ref bool atLeastOneUnsigned, bool isInPool)
      {
         bool isEmpty = false;

         if (items != null)
         {
            bool depsAtLeastOneLibraryIsUnsigned = false;
            foreach (ILibManItem item in items)
            {
               isEmpty = true;

               bool libManItemisLoaded = AssertLoaded(ctx, item);

               if (linfotable.ContainsInfoOfItem(item))
               {
                  // An item whose key is already in the table is not scanned again and only its
                  // stored unsigned-dependency flag is reused, which ends the recursion on
                  // repeated or cyclic dependencies.
                  depsAtLeastOneLibraryIsUnsigned = depsAtLeastOneLibraryIsUnsigned || linfotable.GetLibraryInfoOfItem(item).AtLeastOneUnsignedDependency;
               }
               else
               {
                  // An item that failed to load gets an Unavailable record with no version and no
                  // device map, and its dependencies are not scanned.
                  if (!libManItemisLoaded)
                  {
                     var displayName = GetLibraryDisplayName(item, null);
                     LibraryInfo li = new LibraryInfo(displayName, LibraryState.Unavailable, displayName, string.Empty, null, false, isInPool);
                     linfotable.AddInfoOfItem(item, li);
                  }
                  else
                  {
                     GetEffectiveManagedLibrary(ctx, item, out var mLib, out var resolutionByDevice,
                         out var explicitlyRedirected);
                     var displayName = GetLibraryDisplayName(item, mLib);
                     var state = GetLibraryState(ctx, item, mLib);
                     var name = GetLibraryNodeText(ctx, item, mLib, resolutionByDevice);
                     var version =
                        (mLib != null ? mLib.Version.ToString() : string.Empty);

                     var li = new LibraryInfo(displayName, state, name, version, resolutionByDevice, explicitlyRedirected, isInPool);
                     // The info is stored before recursing, so a dependency chain that leads back
                     // to this item finds the entry instead of recursing again.
                     linfotable.AddInfoOfItem(item, li);

                     // Scan dependencies
                     bool libsThisAreMissing = false;
                     bool libsThisAreWrong = false;
                     bool libsThisAreUnsigned = false;
                     bool libsTHisHasChildren = false;

                     // ILibManItem5 resolves its dependencies with the context; other items use
                     // the plain dependency list.
                     if (item is ILibManItem5)
                     {
                        libsTHisHasChildren = CollectLibraryInfos(ctx,
                           ((ILibManItem5)item).GetDependencies(ctx),
                           linfotable,
                           ref libsThisAreMissing, ref libsThisAreWrong, ref libsThisAreUnsigned, isInPool);
                     }
                     else
                     {
                        libsTHisHasChildren = CollectLibraryInfos(ctx,
                           item.GetDependencies(),
                           linfotable,
                           ref libsThisAreMissing, ref libsThisAreWrong, ref libsThisAreUnsigned, isInPool);
                     }

                     // decide own error state
                     LibraryErrorState libsThisErrState = LibraryErrorState.NoError;

                     // States that are not failures in themselves take DependencyError from faulty
                     // dependencies, and only these states pass their dependencies' missing and
                     // error flags upward. Any state other than SignedWithCertificate, including
                     // Available and SignedLegacy, marks the item unsigned.
                     switch (state)
                     {
                        case LibraryState.Unknown:
                        case LibraryState.Available:
                        case LibraryState.UnavailableOptional:
                        case LibraryState.UnavailableNotRequired:
                        case LibraryState.SignedLegacy:
                        case LibraryState.SignedWithCertificate:
                           {
                              if (libsThisAreWrong)
                              {
                                 libsThisErrState = LibraryErrorState.DependencyError;
                              }
                              else
                              {
                                 libsThisErrState = LibraryErrorState.NoError;
                              }

                              if (state != LibraryState.SignedWithCertificate)
                              {
                                 libsThisAreUnsigned = true;
                              }

                              atLeastOneIsMissing |= libsThisAreMissing;
                              atLeastOneHasErrors |= libsThisAreWrong;


                              depsAtLeastOneLibraryIsUnsigned |= libsThisAreUnsigned;

                              break;
                           }

                        // Unavailable is an error on the item itself and sets the caller's missing
                        // and error flags directly.
                        case LibraryState.Unavailable:
                           {
                              libsThisErrState = LibraryErrorState.Error;
                              atLeastOneIsMissing = true;
                              atLeastOneHasErrors = true;
                              break;
                           }
                        // Tampered is its own error state and forces both unsigned flags, leaving
                        // the missing and error flags unchanged.
                        case LibraryState.Tampered:
                           libsThisErrState = LibraryErrorState.Tampered;
                           libsThisAreUnsigned = true;
                           depsAtLeastOneLibraryIsUnsigned = true;
                           break;
                        // Remaining states such as Unlicensed count as errors, but report missing
                        // only when a dependency was missing.
                        default:
                           {
                              // all other states imply a definitve error
                              libsThisErrState = LibraryErrorState.Error;
                              atLeastOneIsMissing |= libsThisAreMissing;
                              atLeastOneHasErrors = true;
                              break;
                           }
                     }

                     li.ErrorState = libsThisErrState;
                     // The flag covers the item's own state as well as its dependencies', since
                     // the switch above sets it for an unsigned own state.
                     li.AtLeastOneUnsignedDependency = libsThisAreUnsigned;
                     li.HasChildren = libsTHisHasChildren;
                  }
               }
            }

            // The caller's unsigned flag is replaced by this sequence's aggregate, not combined
            // with it; for a null sequence it is left as it was.
            atLeastOneUnsigned = depsAtLeastOneLibraryIsUnsigned;

         }

         return isEmpty;
      }

      /// <summary>
      /// The table is settable, and UpdateLibraryInfos clears and refills whichever table is
      /// current.
      /// </summary>
      internal LibraryInfoTable LibInfoTable { get; set; } = new LibraryInfoTable();

      private LibManControl _control;
   }
}
