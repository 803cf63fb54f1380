// Part of 032's own code that was not shipped, written for this build: the face of an add-on model that the
// add-on hub composes with the add-ons found by MEF.
namespace PelreLin.FenlaRex.AddonManagement
{
    /// <summary>
    /// A model that imports an add-on: the hub composes the instance that GetInstance hands out, then calls Init.
    /// </summary>
    internal interface IMEFModel
    {
        /// <summary>The instance to compose and initialize (the model's shared one).</summary>
        IMEFModel GetInstance();

        /// <summary>Called once after composition; the imports are filled.</summary>
        void Init();
    }
}
