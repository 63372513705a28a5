namespace Calrito.Opc.Client.Properties {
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
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returnează instanța de ResourceManager cu memorie cache folosită de această clasă.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Calrito.Opc.Client.Properties.Resources", typeof(Resources).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
