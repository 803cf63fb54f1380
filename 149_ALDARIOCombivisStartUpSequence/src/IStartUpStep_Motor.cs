/*
 * Declares one operation that saves motor data to the user database.
 */
namespace ALDARIO.Combivis.StartUpSequence
{
    public interface IStartUpStep_Motor
    {
        void SaveMotorDataToUserDatabase();
    }
}
