/*
 * Declares an internal parser over versioned product documents. Every method returns a short
 * status code and gives its result through an out parameter. Most methods take a version string
 * that selects which version is read, and several also take a LanguageType that selects the
 * localized text. GetAllVersionList and GetNewestVersion return the available version strings.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    internal interface IParser
    {
        short GetAllVersionList(out List<string> versionList);
        short GetNewestVersion(out string NewestVersion);
        short GetVersionNodeContent(string nodeName, string version, out XElement versionXml, LanguageType languageType);
        short GetVersionIterationContent(string xPath, string version, out XElement verIterXml);
        short GetValueofAttrByXpath(string version, string xpath, string attribute, out string value, LanguageType languageType);
        short GetNodeContentByXpath(string version, string xpath, out XElement nodeXML, LanguageType languageType);
        short GetProductImage(out ProdImage prodImg);
        short GetProdClassCode(string version, out string prodClass);
        short GetLocationType(string version, out int locType);
        short GetSpecifiedDocumentList(string version, DocumentType docType, out List<string> documents);
        short GetParameterGroupList(string version, out List<Group> parameterGroupList);
        short GetAllParamofGroupContent(string version, out XElement parameterXml, LanguageType languageType);
        short GetRegisterList(string version, out List<RegisterUnit> registerList);
        short GetCommunicationInfo(string version, out CommunicationInfo commInfo, LanguageType languageType);
    }
}
