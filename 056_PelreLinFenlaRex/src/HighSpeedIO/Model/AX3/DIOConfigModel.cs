/*
 * Builds the interrupt, input filter and polarity lists from the digital I/O settings, each sorted
 * by two digits read from a name. Reinitialize resets the base, replaces the interrupt collection,
 * then fills interrupts, filters and polarity in that order. An interrupt is listed only if an
 * interrupt-type logical function matches its config path.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
	/// <summary>
	///디지털 입출력 설정 모델입니다.
	/// </summary>
	public class DIOConfigModel : DIOConfigModelBase
	{
		private ObservableCollection<InterruptModel> _interruptCollec = null;
		public virtual ObservableCollection<InterruptModel> InterruptCollec { get => _interruptCollec; set => base.Set(ref _interruptCollec, value, "InterruptCollec"); }

		public DIOConfigModel(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO)
			: base(highSpeedIOConfig, digitalIO)
		{
		}

		public override void Reinitialize()
		{
			base.Reinitialize();
			// This must come before InitializeInterrupt, which calls Clear on the collection, and
			// the field starts out null.
			InterruptCollec = new ObservableCollection<InterruptModel>();

			InitializeInterrupt();
			InitializeFilter();
			InitializePolarity();
		}

		private void InitializePolarity()
		{
			PolarityCollec.Clear();
			ObservableCollection<PolarityModel> polarityCollec = new ObservableCollection<PolarityModel>();
			foreach (var config in _digitalIO.PolaritySettings)
			{
				var polarity = new PolarityModel(config) { GroupName = ConvertName(config.VisibleName) };
				polarityCollec.Add(polarity);
			}
			// The sort key is the characters at indexes 2 and 4 of the name, parsed as digits:
			// digits 1 and 3 give 1*10+3 = 13. If a name is shorter than five characters or those
			// characters aren't digits, int.Parse or Substring throws.
			foreach (var polarity in polarityCollec?.OrderBy(filter => int.Parse(filter.VisibleName.Substring(2, 1)) * 10 + int.Parse(filter.VisibleName.Substring(4, 1))))
			{
				PolarityCollec.Add(polarity);
			}
		}

		private void InitializeFilter()
		{
			FilterCollec.Clear();
			ObservableCollection<FilterModel> filters = new ObservableCollection<FilterModel>();
			foreach (var config in _digitalIO.FilterSettings)
			{
				FilterModel filter = new FilterModel(config) { Name = ConvertName(config.VisibleName) };
				filters.Add(filter);
			}
			foreach (var filter in filters?.OrderBy(filter => int.Parse(filter.VisibleName.Substring(2, 1)) * 10 + int.Parse(filter.VisibleName.Substring(4, 1))))
			{
				FilterCollec.Add(filter);
			}
		}

		protected void InitializeInterrupt()
		{
			InterruptCollec.Clear();
			ObservableCollection<InterruptModel> interrupts = new ObservableCollection<InterruptModel>();
			foreach (var interrupt in _digitalIO.InterruptSettings)
			{
				// Underscores in the config path become dots to match the function's VisibleName,
				// so "X_Y" matches "X.Y".
				var interruptLogics = _highSpeedIOConfig.LogicalFunctionList.Where(lf => lf.FunctionType == LogicalFunctionType.Interrupt && lf.VisibleName.Equals(interrupt.ConfigItemPath.Replace("_", ".")));
				if (interruptLogics.Any())
				{
					// When several functions match, only the first is used.
					var interruptLogic = interruptLogics.First();

					InterruptModel interruptModel = new InterruptModel(interrupt, interruptLogic);
					interruptModel.CanEnabled = interruptLogic.CanEnable;

					interruptModel.VisibleName = ConvertName(interrupt.VisibleName);
					interruptModel.GroupName = interruptModel.VisibleName;
					interrupts.Add(interruptModel);
				}
			}
			// This key reads the raw config name, not the converted VisibleName set above.
			foreach (var interrupt in interrupts?.OrderBy(interrupt => int.Parse(interrupt.InterruptConfig.VisibleName.Substring(2, 1)) * 10 + int.Parse(interrupt.InterruptConfig.VisibleName.Substring(4, 1))))
			{
				InterruptCollec.Add(interrupt);
			}
		}
	}
}
