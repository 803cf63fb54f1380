/*
 * Polls once a second on its own thread whether a CodeMeter dongle can be found for each
 * registered firm and product code pair, and reports when that changes. StartWatching adds pairs
 * with an unknown state. The first poll of a pair only records a baseline, and later flips of
 * presence hand a Changed event to the engine's InvokeInPrimaryThread. The dictionary is shared
 * between callers and the loop, and it is guarded by locking on itself. The loop stops once the
 * engine's Exiting event sets the exit flag.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using PELTELOR.ElreVia.CodeMeter;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class DongleWatcherEventArgs : EventArgs
	{
		internal uint FirmCode
		{
			get;
			private set;
		}

		internal uint ProductCode
		{
			get;
			private set;
		}

		internal DongleWatcherEventArgs(uint firmCode, uint productCode)
		{
			this.FirmCode = firmCode;
			this.ProductCode = productCode;
		}
	}

	internal class DongleWatcher
	{
		/// <summary>
		/// Set by OnEngineExiting and checked only at the top of each pass, so the thread can run
		/// one more sleep and poll after exit begins.
		/// </summary>
		private bool _exiting;
		/// <summary>
		/// Last seen presence per pair, where null means not yet polled; this dictionary object is
		/// also the lock.
		/// </summary>
		private Dictionary<Item, bool?> _licensePresent = new Dictionary<Item, bool?>();

		internal DongleWatcher()
		{
			// Connect to the engine's exiting event in order to be able to exit the thread
			APEnvironment.Engine.Exiting += new PELTELOR.ElreVia.Core.EngineStateHandler(OnEngineExiting);

			// Start watching thread
			Thread watchThread = new Thread(new ThreadStart(WatchLoop));
			watchThread.Start();
		}

		private void OnEngineExiting()
		{
			_exiting = true;
		}

		/// <summary>
		/// Re-adding a watched pair keeps its state, and a new pair starts as null so its first
		/// poll raises no event.
		/// </summary>
		internal void StartWatching(uint firmCode, uint productCode)
		{
			lock (_licensePresent)
			{
				Item item = new Item(firmCode, productCode);
				if (!_licensePresent.ContainsKey(item))
				{
					_licensePresent.Add(item, null);
				}
			}
		}

		internal void StopWatchingAll()
		{
			lock (_licensePresent)
			{
				_licensePresent.Clear();
			}
		}

		internal event EventHandler<DongleWatcherEventArgs> Changed;

		/// <summary>
		/// Key type compared by value, so two instances with the same codes hit the same dictionary
		/// entry; the hash XORs the codes, e.g. 5 and 3 give 6.
		/// </summary>
		private class Item
		{
			internal uint FirmCode
			{
				get;
				private set;
			}

			internal uint ProductCode
			{
				get;
				private set;
			}

			internal Item(uint firmCode, uint productCode)
			{
				this.FirmCode = firmCode;
				this.ProductCode = productCode;
			}

			public override bool Equals(object obj)
			{
				return obj is Item && FirmCode == ((Item)obj).FirmCode &&  ProductCode == ((Item)obj).ProductCode;
			}

			public override int GetHashCode()
			{
				 return (int)FirmCode ^ (int)ProductCode;
			}
		}

		private void WatchLoop()
		{
			while (!_exiting)
			{
				Thread.Sleep(1000);

				Dictionary<Item, bool?> licensePresent;
				lock (_licensePresent)
				{
					// Works on a copy so the slow dongle lookup runs without holding the lock.
					licensePresent = new Dictionary<Item, bool?>(_licensePresent);
				}
				foreach (KeyValuePair<Item, bool?> itemPair in licensePresent)
				{
					bool newLicensePresent = false;
					// A pair counts as present only if the lookup returns without throwing; the
					// dongle is disposed at once and any exception means absent.
					try
					{
						using (CodeMeterDongle dongle = CodeMeterDongle.FindByProductCode(itemPair.Key.FirmCode, itemPair.Key.ProductCode, false, false))
						{
							newLicensePresent = true;
						}
					}
					catch
					{ }

					// Example: null then true stores true silently; a later false stores false and
					// raises Changed.
					if (itemPair.Value != null)
					{
						if (itemPair.Value != newLicensePresent)
						{
							lock (_licensePresent)
							{
								_licensePresent[itemPair.Key] = newLicensePresent;
							}
							APEnvironment.Engine.InvokeInPrimaryThread(new Action<DongleWatcherEventArgs>(RaiseEvent), new object[] { new DongleWatcherEventArgs(itemPair.Key.FirmCode, itemPair.Key.ProductCode) }, false);
						}
					}
					else
					{
						lock (_licensePresent)
						{
							_licensePresent[itemPair.Key] = newLicensePresent;
						}
					}
				}
			}
		}

		private void RaiseEvent(DongleWatcherEventArgs e)
		{
			if (Changed != null)
			{
				Changed(this, e);
			}
		}
	}
}
