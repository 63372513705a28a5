namespace Calrito.Opc.Client.Resources {
    using System;
    
    
    /// <summary>
    ///   Clasă de resurse strict tipizată, folosită, printre altele, pentru consultarea șirurilor localizate.
    /// </summary>
    // Această clasă a fost generată automat de clasa StronglyTypedResourceBuilder
    // prin intermediul unui instrument cum ar fi ResGen sau Visual Studio.
    // Pentru a adăuga sau elimina un element, editați fișierul ResX și apoi rulați ResGen din nou
    // sau reconstruiți proiectul VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ResTexts {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResTexts() {
        }
        
        /// <summary>
        ///   Returnează instanța de ResourceManager cu memorie cache folosită de această clasă.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Calrito.Opc.Client.Resources.ResTexts", typeof(ResTexts).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Înlocuiește proprietatea CurrentUICulture a firului curent pentru toate
        ///   căutările de resurse folosind această clasă strict tipizată de resurse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Certificate Validation.
        /// </summary>
        public static string CertificateValidationTitle {
            get {
                return ResourceManager.GetString("CertificateValidationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Save project.
        /// </summary>
        public static string CloseProjectConfirmationHeader {
            get {
                return ResourceManager.GetString("CloseProjectConfirmationHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Close the current project will cause data lost. 
        ///
        ///Do you want to save?.
        /// </summary>
        public static string CloseProjectConfirmationQuestion {
            get {
                return ResourceManager.GetString("CloseProjectConfirmationQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Collapse.
        /// </summary>
        public static string ExpanderBtnCollapseTlt {
            get {
                return ResourceManager.GetString("ExpanderBtnCollapseTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Expand.
        /// </summary>
        public static string ExpanderBtnExpandTlt {
            get {
                return ResourceManager.GetString("ExpanderBtnExpandTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Hide configuration &amp; browse view.
        /// </summary>
        public static string HideConfigBrowseTlt {
            get {
                return ResourceManager.GetString("HideConfigBrowseTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Hide data access.
        /// </summary>
        public static string HideDataAccessTlt {
            get {
                return ResourceManager.GetString("HideDataAccessTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Hide events.
        /// </summary>
        public static string HideEventsTlt {
            get {
                return ResourceManager.GetString("HideEventsTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Hide message log.
        /// </summary>
        public static string HideMessageLogTlt {
            get {
                return ResourceManager.GetString("HideMessageLogTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Hide project.
        /// </summary>
        public static string HideProjectTlt {
            get {
                return ResourceManager.GetString("HideProjectTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Hide properties.
        /// </summary>
        public static string HidePropertiesTlt {
            get {
                return ResourceManager.GetString("HidePropertiesTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Hide value change log.
        /// </summary>
        public static string HideValueChangesTlt {
            get {
                return ResourceManager.GetString("HideValueChangesTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Saves the current project to an existing XML file. All existing content will be lost..
        /// </summary>
        public static string MainSaveAsIodDialgTlt {
            get {
                return ResourceManager.GetString("MainSaveAsIodDialgTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Activate.
        /// </summary>
        public static string MnuEditActivateTxt {
            get {
                return ResourceManager.GetString("MnuEditActivateTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Add.
        /// </summary>
        public static string MnuEditAddTxt {
            get {
                return ResourceManager.GetString("MnuEditAddTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Connect.
        /// </summary>
        public static string MnuEditConnectTxt {
            get {
                return ResourceManager.GetString("MnuEditConnectTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Delete.
        /// </summary>
        public static string MnuEditDeleteTxt {
            get {
                return ResourceManager.GetString("MnuEditDeleteTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Disconnect.
        /// </summary>
        public static string MnuEditDisconnectTxt {
            get {
                return ResourceManager.GetString("MnuEditDisconnectTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Modify.
        /// </summary>
        public static string MnuEditModifyTxt {
            get {
                return ResourceManager.GetString("MnuEditModifyTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu _Edit.
        /// </summary>
        public static string MnuEditTxt {
            get {
                return ResourceManager.GetString("MnuEditTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu _Quit.
        /// </summary>
        public static string MnuFileExitTxt {
            get {
                return ResourceManager.GetString("MnuFileExitTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu _New project.
        /// </summary>
        public static string MnuFileNewTxt {
            get {
                return ResourceManager.GetString("MnuFileNewTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu _Open project.
        /// </summary>
        public static string MnuFileOpenTxt {
            get {
                return ResourceManager.GetString("MnuFileOpenTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Recent projects.
        /// </summary>
        public static string MnuFileRecentTxt {
            get {
                return ResourceManager.GetString("MnuFileRecentTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu Save project _as....
        /// </summary>
        public static string MnuFileSaveAsTxt {
            get {
                return ResourceManager.GetString("MnuFileSaveAsTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu _Save project.
        /// </summary>
        public static string MnuFileSaveTxt {
            get {
                return ResourceManager.GetString("MnuFileSaveTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănător cu _File.
        /// </summary>
        public static string MnuFileTxt {
            get {
                return ResourceManager.GetString("MnuFileTxt", resourceCulture);
            }
        }
        
        public static string MnuHelpAboutTxt {
            get {
                return ResourceManager.GetString("MnuHelpAboutTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Online _Help.
        /// </summary>
        public static string MnuHelpOnlineHelpTxt {
            get {
                return ResourceManager.GetString("MnuHelpOnlineHelpTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _Help.
        /// </summary>
        public static string MnuHelpTxt {
            get {
                return ResourceManager.GetString("MnuHelpTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _Advanced.
        /// </summary>
        public static string MnuSettingsAdvancedTxt {
            get {
                return ResourceManager.GetString("MnuSettingsAdvancedTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _Manage certificates.
        /// </summary>
        public static string MnuSettingsManageCertificatesTxt {
            get {
                return ResourceManager.GetString("MnuSettingsManageCertificatesTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _Program settings.
        /// </summary>
        public static string MnuSettingsSettingsTxt {
            get {
                return ResourceManager.GetString("MnuSettingsSettingsTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _Settings.
        /// </summary>
        public static string MnuSettingsTxt {
            get {
                return ResourceManager.GetString("MnuSettingsTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _User Type.
        /// </summary>
        public static string MnuSettingsUserTypeTxt {
            get {
                return ResourceManager.GetString("MnuSettingsUserTypeTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _Configuration.
        /// </summary>
        public static string MnuViewConfigurationTxt {
            get {
                return ResourceManager.GetString("MnuViewConfigurationTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _Data access.
        /// </summary>
        public static string MnuViewDataAccessTxt {
            get {
                return ResourceManager.GetString("MnuViewDataAccessTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _Events log.
        /// </summary>
        public static string MnuViewEventsLogTxt {
            get {
                return ResourceManager.GetString("MnuViewEventsLogTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _Events.
        /// </summary>
        public static string MnuViewEventTxt {
            get {
                return ResourceManager.GetString("MnuViewEventTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _Historical access.
        /// </summary>
        public static string MnuViewHistoryAccessTxt {
            get {
                return ResourceManager.GetString("MnuViewHistoryAccessTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _Message log.
        /// </summary>
        public static string MnuViewLogTxt {
            get {
                return ResourceManager.GetString("MnuViewLogTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _Project.
        /// </summary>
        public static string MnuViewProjectTxt {
            get {
                return ResourceManager.GetString("MnuViewProjectTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _Properties.
        /// </summary>
        public static string MnuViewPropertiesTxt {
            get {
                return ResourceManager.GetString("MnuViewPropertiesTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _View.
        /// </summary>
        public static string MnuViewTxt {
            get {
                return ResourceManager.GetString("MnuViewTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu _Value changes.
        /// </summary>
        public static string MnuViewValuesLogTxt {
            get {
                return ResourceManager.GetString("MnuViewValuesLogTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu New project.
        /// </summary>
        public static string NewProjectTlt {
            get {
                return ResourceManager.GetString("NewProjectTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu IOD files|*.iod.
        /// </summary>
        public static string OpenProjectDialgFilter {
            get {
                return ResourceManager.GetString("OpenProjectDialgFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Select the IOD file to be opened..
        /// </summary>
        public static string OpenProjectDialgTlt {
            get {
                return ResourceManager.GetString("OpenProjectDialgTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Open an existing project stored in an XML file..
        /// </summary>
        public static string OpenProjectTlt {
            get {
                return ResourceManager.GetString("OpenProjectTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Restore layout of the views to the default layout.
        /// </summary>
        public static string RestoreToDefaultTlt {
            get {
                return ResourceManager.GetString("RestoreToDefaultTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Saves the current project to an existing XML file. All existing content will be lost..
        /// </summary>
        public static string SaveProjectTlt {
            get {
                return ResourceManager.GetString("SaveProjectTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Calrito OPC Client.
        /// </summary>
        public static string ShellTitle {
            get {
                return ResourceManager.GetString("ShellTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Show configuration &amp; browse view.
        /// </summary>
        public static string ShowConfigBrowseTlt {
            get {
                return ResourceManager.GetString("ShowConfigBrowseTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Show data access views.
        /// </summary>
        public static string ShowDataAccessTlt {
            get {
                return ResourceManager.GetString("ShowDataAccessTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Show events views.
        /// </summary>
        public static string ShowEventsTlt {
            get {
                return ResourceManager.GetString("ShowEventsTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Show historical access views.
        /// </summary>
        public static string ShowHistoricalAccessTlt {
            get {
                return ResourceManager.GetString("ShowHistoricalAccessTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Show message log.
        /// </summary>
        public static string ShowMessageLogTlt {
            get {
                return ResourceManager.GetString("ShowMessageLogTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Show project.
        /// </summary>
        public static string ShowProjectTlt {
            get {
                return ResourceManager.GetString("ShowProjectTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Show properties.
        /// </summary>
        public static string ShowPropertiesTlt {
            get {
                return ResourceManager.GetString("ShowPropertiesTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Show program settings.
        /// </summary>
        public static string ShowSettingsTlt {
            get {
                return ResourceManager.GetString("ShowSettingsTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Show value change log..
        /// </summary>
        public static string ShowValueChangesTlt {
            get {
                return ResourceManager.GetString("ShowValueChangesTlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Caută un șir de caractere localizat asemănără cu Calrito OPC Client is busy. Please wait!.
        /// </summary>
        public static string CalritoOPCClientIsBusyPleaseWait {
            get {
                return ResourceManager.GetString("CalritoOPCClientIsBusyPleaseWait", resourceCulture);
            }
        }
    }
}
