// Stand-in of the host's application composer (an IDE core plug-in) type IGeneratorSettingsEditor: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The page on which the settings of a generator are edited (inside the composer's generator configuration).</summary>
    public interface IGeneratorSettingsEditor
    {
        Control Control { get; }

        event EventHandler<EventArgsT<bool>> OnValidityChanged;

        bool CheckIfValid();

        void Initialize(IGeneratorSettings settings);

        /// <summary>The settings as edited.</summary>
        IGeneratorSettings Save();
    }
}
