/*
 * Builds the safety version strings from OEM customization values, and shuts the application down
 * when building them fails. GetStringFull and GetStringPartial read the product name (and, for the
 * full string, the standard base) from the engine's OEM customization, pass these to
 * SafetyVersionID and return its string. An ApplicationException instead leads to BailOut and a
 * null result. SafetyVersionService exposes both strings through its interface. SafetyAboutCommand
 * shows the full string in a modal dialog over the frame form when run as a batch command.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SafetyVersion.Properties;
using PELTELOR.ElreVia.SafetyVersion.SK1.VersionCheck;
using PELTELOR.ElreVia.SafetyVersion.VersionDialog;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
namespace PELTELOR.ElreVia.SafetyVersion.VersionService
{
   [TypeGuid("{865521D4-F39C-42B3-A803-984784EB391D}")]
   public class SafetyVersionService : ISafetyVersionService
   {
      private const string SAFETY_CATEGORY = "ElreViaSafetySIL3";
      private const string KEY_PRODUCTNAME = "Version.ProductName";
      private const string KEY_PROFILENAME = "Version.StandardBase";
      private const string DEFAULT_PRODUCT_NAME = "ELREVIA Safety";

      public SafetyVersionService() { }

      /// <summary>
      /// A value missing from the OEM customization, or a missing customization object, leaves the
      /// name null, and it goes to SafetyVersionID as null.
      /// </summary>
      internal static string GetStringFull()
      {
         string stProductName = null;
         string stProfileName = null;
         IOEMCustomization OEMCustomization = APEnvironment.Engine.OEMCustomization;
         if (OEMCustomization != null)
         {
            if (OEMCustomization.HasValue(SAFETY_CATEGORY, KEY_PRODUCTNAME))
            {
               stProductName = OEMCustomization.GetStringValue(SAFETY_CATEGORY, KEY_PRODUCTNAME);
            }
            if (OEMCustomization.HasValue(SAFETY_CATEGORY, KEY_PROFILENAME))
            {
               stProfileName = OEMCustomization.GetStringValue(SAFETY_CATEGORY, KEY_PROFILENAME);
            }
         }
         string stVersion = "";
         try
         {
            stVersion = SafetyVersionID.GetFullVersionString(stProductName, stProfileName);
         }
         catch (ApplicationException ex)
         {
            // Only ApplicationException is handled; any other exception propagates to the caller.
            // The default name is used only for the error message and is never passed to
            // SafetyVersionID.
            if (null == stProductName)
               stProductName = DEFAULT_PRODUCT_NAME;
            BailOut(stProductName, "Detailed Info:" + Environment.NewLine + ex.Message);
            // When BailOut shows a message box, it requests exit and then returns, so the caller
            // receives null here. When it throws, this line is not reached.
            return null;
         }

         return stVersion;
      }

      /// <summary>
      /// Same flow as GetStringFull, but only the product name is read and passed on.
      /// </summary>
      internal static string GetStringPartial()
      {
         string stProductName = null;
         IOEMCustomization OEMCustomization = APEnvironment.Engine.OEMCustomization;
         if (OEMCustomization != null)
         {
            if (OEMCustomization.HasValue(SAFETY_CATEGORY, KEY_PRODUCTNAME))
            {
               stProductName = OEMCustomization.GetStringValue(SAFETY_CATEGORY, KEY_PRODUCTNAME);
            }
         }
         
         string stVersion = "";
         try
         {
            stVersion = SafetyVersionID.GetPartialVersionString(stProductName);
         }
         catch (ApplicationException ex)
         {
            if (null == stProductName)
               stProductName = DEFAULT_PRODUCT_NAME;
            BailOut(stProductName, "Detailed Info:" + Environment.NewLine + ex.Message);
            return null;
         }

         return stVersion;
      }

      #region ISafetyVersionService Members

      public string GetFullVersionString()
      {
         return GetStringFull();
      }

      public string GetPartialVersionString ()
      {
         return GetStringPartial();
      }

      #endregion

      /// <summary>
      /// Reports an invalid installation in one of three ways, chosen in order: throw under a test
      /// runner, show a detailed box when the diagnostic switch is present, otherwise show a short
      /// box. The last two end by requesting exit.
      /// </summary>
      private static void BailOut(string stProductName, string stAdditionalInfo)
      {
         CommandLine cmdLine = new CommandLine();

         // Element 0 of the command-line arguments is the program's file name. When that name
         // starts with "nunit" in any case, the same text is thrown as an exception, and no box is
         // shown and no exit is requested.
         if (System.IO.Path.GetFileName(Environment.GetCommandLineArgs()[0]).ToLower().StartsWith("nunit"))
         {
            throw new Exception(string.Format(Strings.InvalidInstallationMessage, stProductName) 
               + System.Environment.NewLine 
               + System.Environment.NewLine 
               + stAdditionalInfo);
         }
         else if (cmdLine.ContainsSwitch("showSafetyVersionDiagnostic"))
         {
            // Rewrites numbered signature errors. For example, "- Error #12: Invalid Signature for
            // Safety-Manifest." becomes "- Error in Protection: Invalid Signature for
            // Safety-Manifest.", because group 1 keeps "- Error" and group 2 keeps the rest after
            // the number.
            Regex regex = new Regex(@"(- Error) #[0-9]*: (Invalid (?:Safety|Dependency)?Signature for (?:ELREVIA|Safety)-Manifest\.)");
            string stReplacedAdditionalInfo = regex.Replace(stAdditionalInfo, "$1 in Protection: $2");
            
            MessageBox.Show(
               string.Format(Strings.InvalidInstallationMessage, stProductName) 
               + System.Environment.NewLine 
               + System.Environment.NewLine 
               + stReplacedAdditionalInfo
               , stProductName + " - with Details"
               , MessageBoxButtons.OK
               , MessageBoxIcon.Error);
         }
         else
         {
            MessageBox.Show(
               string.Format(Strings.InvalidInstallationMessage, stProductName)
               , stProductName
               , MessageBoxButtons.OK
               , MessageBoxIcon.Error);
         }
         // Application.Exit asks the message loops to close and then returns, so control goes back
         // to the calling method.
         Application.Exit();
      }
   }
   
   [TypeGuid("{4897DD20-0B27-41b7-8C48-9E3B4B3EB921}")]
   public class SafetyAboutCommand : IStandardCommand, IHasAssociatedOnlineHelpTopic
   {
      /// <summary>
      /// Batch path "frame aboutsafety". ExecuteBatch accepts no further arguments, which matches
      /// the empty array from CreateBatchArguments.
      /// </summary>
      static readonly string[] BATCH_COMMAND = new string[] { "frame", "aboutsafety" };
      private const string CMD_ABOUT = "ELREVIA_Safety.chm::/sil3_help_versioninfo.htm";
      static readonly Guid GUID_HELPCOMMANDCATEGORY = new Guid("{AB91AD5B-A221-457b-B0A7-04DEC62342CB}");

      public SafetyAboutCommand()
      {
      }

      #region ICommand Members

      public string[] CreateBatchArguments()
      {
         return new string[0];
      }

      public void AddedToUI()
      {
      }

      public void RemovedFromUI()
      {
      }

      public Guid Category
      {
         get
         {
            return GUID_HELPCOMMANDCATEGORY;
         }
      }

      public string Name
      {
         get 
         {
            return Strings.SafetyVersionCommand_Name;
         }
      }

      public string Description
      {
         get 
         {
            return Strings.SafetyVersionCommand_Description;
         }
      }

      public string ToolTipText
      {
         get
         {
            return Description;
         }
      }

      public Icon SmallIcon
      {
         get
         {
            return null;
         }
      }

      public Icon LargeIcon
      {
         get
         {
            return null;
         }
      }

      public bool Enabled
      {
         get
         {
            return true;
         }
      }

      public bool IsVisible(bool bContextMenu)
      {
         // Visible everywhere except in context menus.
         return !bContextMenu;
      }

      #endregion

      #region StandardCommand Members

      public string[] BatchCommand
      {
         get
         {
            return BATCH_COMMAND;
         }
      }

      public void ExecuteBatch(string[] arguments)
      {
         // Rejects a null array and any argument at all. For example, one argument raises
         // BatchTooManyArgumentsException with count 1 and expected 0.
         if (arguments == null)
            throw new ArgumentNullException("arguments");

         if (arguments.Length > 0)
            throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

         SafetyVersionDialog win32Dialog = new SafetyVersionDialog();
         // The version text is computed on each run, so the OEM values are read again every time
         // the dialog opens.
         win32Dialog.VersionText = SafetyVersionService.GetStringFull();
         win32Dialog.ShowDialog(APEnvironment.FrameForm);
      }

      #endregion

      #region IHasAssociatedHelpTopic Members

      public string GetOnlineHelpKeyword()
      {
         // No keyword: help is located only through the URL from GetOnlineHelpUrl, a topic inside
         // a compiled help file.
         return null;
      }

      public string GetOnlineHelpUrl()
      {
         return CMD_ABOUT;
      }

      #endregion
   }
}
