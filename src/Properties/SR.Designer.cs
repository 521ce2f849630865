namespace Selvotia.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラス。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder というクラスを ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class SR {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SR() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selvotia.Properties.SR", typeof(SR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての resource ルックアップの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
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
        ///   信頼されていない {0} のフィンガープリント {1} です。
        ///
        ///このまま接続しますか?({2})
        ///
        ///「はい」を選ぶと次回から追加の警告なしで接続します。「いいえ」なら接続をキャンセルします。
        /// </summary>
        public static string HostKeyVirifier_AskTrustServerFingerprint {
            get {
                return ResourceManager.GetString("HostKeyVirifier_AskTrustServerFingerprint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} のフィンガープリントは {1} です。
        ///
        ///フィンガープリントは接続履歴に保存されます。
        ///次回以降はサーバーのフィンガープリントを確認し、以前接続した時のものと異なった場合は警告を発します。
        /// </summary>
        public static string HostKeyVirifier_RegisterKnownHost {
            get {
                return ResourceManager.GetString("HostKeyVirifier_RegisterKnownHost", resourceCulture);
            }
        }
    }
}
