namespace naplodotnet.Properties {
    
    
    /// <summary>
    ///   A kifordított lokalizált karakterláncokat tartalmazó erősen típusos erőforrásosztály.
    /// </summary>
    // Ezt az osztályt a ResGen nevű eszköz az StronglyTypedResourceBuilder
    // osztály használatával hozta létre. Ha a projektfájlt újbóli létrehozására használta,
    // szerkessze a ResGen fájlt a Visual Studióval, vagy módosítsa úgy, hogy projektje
    // futtatása ne a ResGen, hanem az adott fájlt korábban létrehozó
    // eszközkészlethez tartozó eszköz használatával történjen.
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
        ///   A(z) naplodotnet.Properties.Resources visszaadása az itt használt ResourceManager gyorsítótárazott példánnyal.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("naplodotnet.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Felülírja a jelenlegi szál CurrentUICulture tulajdonságát
        ///   az erőforrás-hozzárendelések kereséséhez használt aktuális, szál-specifikus kultúrán keresztül.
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
        
        /// <summary>
        ///   Keres egy lokalizált karakterláncot, amely hasonlít a következőhöz: exec master.dbo.delete_with_foreign_keys_recursive @table_name = &apos;modi&apos;.
        /// </summary>
        internal static string ModiSQL1 {
            get {
                return ResourceManager.GetString("ModiSQL1", resourceCulture);
            }
        }
    }
}
