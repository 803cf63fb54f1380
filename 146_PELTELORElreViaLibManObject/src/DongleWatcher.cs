/*
 * Polls CodeMeter dongles on a background thread for a set of firm/product code combinations and
 * reports when a license appears or disappears. StartWatching and StopWatchingAll share the
 * _licensePresent dictionary with the polling thread, locking on the dictionary itself. Each
 * second the loop snapshots the entries, probes each one and stores the result. When a stored
 * result flips, it raises Changed on the engine's primary thread. Polling ends once the engine
 * signals that it is exiting.
 */
namespace PELTELOR.ElreVia.LibManObject
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading;

  using PELTELOR.ElreVia.CodeMeter;
  using PELTELOR.ElreVia.Core;

  /// <summary>
  /// Carries the codes of the watched entry whose license state flipped; AlternativeFirmCodes comes
  /// from Item and so is never null.
  /// </summary>
  internal class DongleWatcherEventArgs : EventArgs
  {
    internal uint FirmCode { get; private set; }
    internal uint ProductCode { get; private set; }
    internal IEnumerable<uint> AlternativeFirmCodes { get; private set; }


    internal DongleWatcherEventArgs(uint firmCode, uint productCode, IEnumerable<uint> alternativeFirmCodes)
    {
      this.FirmCode = firmCode;
      this.ProductCode = productCode;
      this.AlternativeFirmCodes = alternativeFirmCodes;
    }
  }

  internal class DongleWatcher
  {
    private bool _exiting;

    /// <summary>
    /// Per watched entry, null means not yet probed, otherwise whether a license was found at the
    /// last probe.
    /// </summary>
    private readonly Dictionary<Item, bool?> _licensePresent = new Dictionary<Item, bool?>();

    internal event EventHandler<DongleWatcherEventArgs> Changed;


    internal DongleWatcher()
    {
      APEnvironment.Engine.Exiting += new EngineStateHandler(this.OnEngineExiting);
      // Background thread, so it does not keep the process alive at shutdown.
      Thread thread = new Thread(new ThreadStart(this.WatchLoop)) { IsBackground = true };
      thread.Start();
    }


    private void OnEngineExiting()
    {
      this._exiting = true;
    }


    internal void StartWatching(uint firmCode, uint productCode, IEnumerable<uint> alternativeFirmCodes)
    {
      lock (this._licensePresent)
      {
        Item item = new Item(firmCode, productCode, alternativeFirmCodes);
        // Duplicate registrations are ignored; a new entry starts at null so its first probe only
        // records a baseline.
        if (!this._licensePresent.ContainsKey(item))
        {
          this._licensePresent.Add(item, null);
        }
      }
    }


    internal void StopWatchingAll()
    {
      lock (this._licensePresent)
      {
        this._licensePresent.Clear();
      }
    }


    private void WatchLoop()
    {
      while (!this._exiting)
      {
        // Check dongle once per second
        Thread.Sleep(1000);

        Dictionary<Item, bool?> licensePresent;
        lock (this._licensePresent)
        {
          // Copy under the lock so the slow dongle probes below run without holding it, leaving
          // StartWatching and StopWatchingAll unblocked.
          licensePresent = new Dictionary<Item, bool?>(this._licensePresent);
        }
        foreach (var item in licensePresent)
        {
          bool present = false;
          List<uint> firmCodes = new List<uint>() { item.Key.FirmCode };
          // The primary firm code is tried first, then the alternatives; any exception from the
          // lookup leaves present false.
          try {
            if (item.Key.AlternativeFirmCodes != null) {
              firmCodes.AddRange(item.Key.AlternativeFirmCodes);
            }
            using (var license = CodeMeterDongle.FindByProductCode(firmCodes, item.Key.ProductCode, false, false)) {
              // A license was found.
              present = true;
            }
          } catch {} // not found

          if (item.Value.HasValue)
          {
            // state of dongle changed
            if (item.Value.Value != present)
            {
              lock (this._licensePresent)
              {
                this._licensePresent[item.Key] = present;
              }
              // Handlers run on the engine's primary thread, not on the polling thread.
              APEnvironment.Engine.InvokeInPrimaryThread(new Action<DongleWatcherEventArgs>(this.RaiseEvent), new object[]
              {
                new DongleWatcherEventArgs(item.Key.FirmCode, item.Key.ProductCode, item.Key.AlternativeFirmCodes)
              }, false);
            }
          }
          else
          {
            // first check, just remember
            lock (this._licensePresent)
            {
              this._licensePresent[item.Key] = present;
            }
          }
        }
      }
    }


    private void RaiseEvent(DongleWatcherEventArgs e)
    {
      if (this.Changed != null)
      {
        this.Changed(this, e);
      }
    }


    private class Item
    {
      internal uint FirmCode { get; private set; }
      internal uint ProductCode { get; private set; }
      internal IEnumerable<uint> AlternativeFirmCodes { get; private set; }


      internal Item(uint firmCode, uint productCode, IEnumerable<uint> alternativeFirmCodes)
      {
        this.FirmCode = firmCode;
        this.ProductCode = productCode;
        // Null alternatives become an empty sequence so Equals and GetHashCode can enumerate them;
        // null and empty therefore give the same key.
        this.AlternativeFirmCodes = alternativeFirmCodes ?? Enumerable.Empty<uint>();
      }


      public override bool Equals(object obj)
      {
        // Alternative firm codes must match in order, so {1,2} and {2,1} are different entries.
        return obj is Item
           && this.FirmCode == ((DongleWatcher.Item)obj).FirmCode
           && this.ProductCode == ((DongleWatcher.Item)obj).ProductCode
           && (this.AlternativeFirmCodes.SequenceEqual(((DongleWatcher.Item)obj).AlternativeFirmCodes));
      }


      public override int GetHashCode()
      {
        return (int)(this.FirmCode ^ this.ProductCode ^ DongleWatcher.Item.GetHashCode<uint>(this.AlternativeFirmCodes.ToList()));
      }


      private static int GetHashCode<T>(IList<T> list)
      {
        int num = 19 * list.Count;
        // Only indices 0, 1, 3, 7… (i-1 for i = 1, 2, 4, 8) are mixed in. With three codes, num
        // starts at 19*3 = 57, becomes 57*31+h(list[0]), then that*31+h(list[1]), and list[2] is
        // skipped.
        for (int i = 1; i <= list.Count; i *= 2)
        {
          num = num * 31 + list[i - 1].GetHashCode();
        }
        return num;
      }
    }
  }
}
