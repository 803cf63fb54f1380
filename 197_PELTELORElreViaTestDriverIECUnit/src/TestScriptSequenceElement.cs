/*
 * Base class for test script sequence elements whose state is stored as XML. Subclasses write
 * themselves under a given parent element in Save and read themselves back in LoadFromXml. The
 * storage property XmlRepresentation and Clone both go through that XML round trip. ToXmlSnippet
 * and LoadXmlFromSnippet turn the XML into a string snippet and back.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin
{
   [StorageVersion("3.4.1.30-3.4.1.9999;3.4.3.0")]
   public abstract class TestScriptSequenceElement : GenericObject2, ITestScriptSequenceElement2, ICloneable, IProvidesTestScriptElementMetaData
   {
      public abstract void Accept(ITestScriptVisitor visitor);

      public abstract void Save(XmlElement parentElement);

      protected abstract TestScriptSequenceElement CreateClone(XmlElement elem);
      protected abstract void LoadFromXml(XmlElement elem);

      #region ICloneable

      /// <summary>
      /// Clones by saving into a throwaway root element and passing the first child element to
      /// CreateClone. The copy holds only what Save wrote, so Save must append exactly one element
      /// under the parent it gets.
      /// </summary>
      public override object Clone()
      {
         XmlDocument doc = new XmlDocument();
         XmlElement rootElem = doc.CreateElement("root");
         this.Save(rootElem);
         return this.CreateClone((XmlElement)rootElem.SelectSingleNode("./*"));
      }

      #endregion

      #region SERIALIZATION

      /// <summary>
      /// This string is what storage persists. The getter serializes through Save, and the setter
      /// parses the snippet and hands it to LoadFromXml.
      /// </summary>
      [DefaultSerialization("XmlRepresentation")]
      [StorageVersion("3.4.1.30-3.4.1.9999;3.4.3.0")]
      [DefaultDuplication(DuplicationMethod.None)]
      protected string XmlRepresentation
      {
         get
         {
            return this.ToXmlSnippet();
         }
         set
         {
            XmlElement xmlElement = LoadXmlFromSnippet(value);
            LoadFromXml(xmlElement);
         }
      }

      public string ToXmlSnippet()
      {
         XmlDocument doc = new XmlDocument();
         XmlElement rootElem = doc.CreateElement("root");
         this.Save(rootElem);

         // InnerXml drops the temporary root element, so the snippet holds only the elements that
         // Save wrote.
         return rootElem.InnerXml;
      }

      public XmlElement LoadXmlFromSnippet(string stSnippet)
      {
         XmlDocument doc = new XmlDocument();
         XmlDocumentFragment docFragment = doc.CreateDocumentFragment();
         // Malformed XML makes this assignment throw an XmlException.
         docFragment.InnerXml = stSnippet;
         // The "*" selector returns the fragment's first element child. An empty snippet or one
         // with no element gives null, and null is what LoadFromXml would then receive.
         return (XmlElement)docFragment.SelectSingleNode("*");
      }

      #endregion

      public IList<ITestScriptElementMetaData> MetaData
      {
         // Returns the live backing list rather than a copy, so changes made by callers change
         // this element's metadata.
         get { return _metaData; }
      }
      #region implementation members

      protected List<ITestScriptElementMetaData> _metaData = new List<ITestScriptElementMetaData>();

      #endregion

   }
}
