/*
 * Declares eight read-write name strings, Name1 to Name8, through which a multi-language item
 * exposes one name per language slot.
 */
namespace ALDARIO.XMLParameterModel.Model
{
    public interface IParaDesciptionMultiLanguageItem 
    {
        string Name1 { get; set; }

        string Name2 { get; set; }

        string Name3 { get; set; }

        string Name4 { get; set; }

        string Name5 { get; set; }

        string Name6 { get; set; }

        string Name7 { get; set; }

        string Name8 { get; set; }

     }
}
