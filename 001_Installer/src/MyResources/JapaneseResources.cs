/*
 * Supplies Japanese text and Meiryo UI fonts for the installer by overriding members of
 * DefaultResources. Members that are not overridden here, such as AppTitle, keep their base
 * values. ResourceFactory returns this class only for the "ja" and "ja-JP" culture names.
 */
using System.Drawing;

namespace Installer.MyResources
{
    class JapaneseResources : DefaultResources
    {
        public override string InstallationFailure => "インストールに失敗しました。";

        /// <summary>
        /// The {0} placeholder sits on a line of its own, and the text says that line shows the
        /// license-terms file, so the string must be formatted with one argument before display.
        /// </summary>
        public override string InstallationSuccessful => "インストールは成功しました。\r\n\r\n本ソフトウェアをご使用になる前に、必ず使用許諾条件を確認して同意してください。使用許諾条件は次行のファイルに記載されています。\r\n{0}\r\n\r\n本ソフトウェアを使用された場合、使用許諾条件に同意されたものと見なします。\r\nこのダイアログを閉じると、使用許諾条件が書かれたファイルの場所が開きます。";

        public override string NotValidMT4Installation => "指定された場所から MT4 のインストールを検出できませんでした。";

        public override string MT4InstallationAlreadyAdded => "このインストール場所は追加済みです。";

        public override string AppFullName => "RF1 for MT4 日本語版";

        public override string AppPublisherName => "soldanor";
        public override string Form1_Title => "RF1インストーラ";
        public override string Form1_buttonInstall_Text => "チェックした MT4 に {0} {1} をインストールする (&I)";
        public override string Form1_columnHeader1_Text => "MetaTrader 4 (データフォルダ名)";
        public override string Form1_columnHeader4_Text => "RF1バージョン";
        public override string Form1_label1_Text => "RF1 インストール状況";
        public override string Form1_label2_Text => "MT4 が動作しています。\nすべてのMT4を終了してからもう一度インストーラを起動してください。";
        public override string Form1_buttonManuallyAddAnotherInstallation_Text => "他のMT4を手動で追加する...(&A)";
        public override string Form1_buttonIgnoreMt4Running_Text => "警告を無視してインストールを続行する(&F)";
        /// <summary>
        /// "&amp;S" and "&amp;N" give Alt+S and Alt+N as the access keys for select all and
        /// unselect all.
        /// </summary>
        public override string Form1_buttonSelectAll_Text => "全て選択(&S)";
        public override string Form1_buttonUnselectAll_Text => "全選択解除(&N)";
        public override string Form1_buttonIHavePortableInstallations_Text => "ポータブルインストールのMT4にインストールするので続行する (&G)";
        public override string Form1_buttonTellMeHowToGetMT4_Text => "MetaTrader 4 の入手方法を知りたい (&T)";
        public override string Form1_labelNoMT4Found_Text => "MetaTrader 4 がインストールされていないようです。\r\n\r\nポータブルインストールされた MetaTrader 4 がある場合は、「ポータブルインストールのMT4にインストールするので続行する」をクリックして続行してください。\r\nまたは、「MetaTrader 4 の入手方法を知りたい」をクリックしてMetaTrader 4を先に入手・インストールしてください。\r\n※本ソフトウェアはMetaTrader 4上で動作します。";
        public override string DotNetX86RegistryMissing => "32ビットプログラム向けの.NET Frameworkの設定が欠落しているため、RF1が動作しない状態になっています。\r\n\r\n修復するためには、このインストーラーを「管理者として実行」してください。\r\nOKをクリックするとインストーラはいったん終了します。\r\n\r\n「管理者として実行」でもう一度このインストーラを起動してください。";
        /// <summary>
        /// The string is built by concatenating AppTitle, which is virtual and not overridden here,
        /// so the title comes from DefaultResources; as an expression-bodied property, the whole
        /// string is rebuilt on every read.
        /// </summary>
        public override string LicenseKeyWillBeSentByEmail => "【新しくライセンスをご購入くださった方へ】\r\n\r\nライセンス・キーは販売者が決済完了を確認した日の翌日中（17:30以降の場合は翌々日中）にご指定のメールアドレスに配信されます。\r\n※ライセンス・キーが届かない場合は、迷惑メールに分類されていないか、別のメール・アドレスで受信していないか、ご確認ください。\r\n\r\nお手元にライセンス・キーをご準備のうえ、お進みください。\r\n\r\n----------------\r\n\r\n【" + AppTitle + " をご試用いただく方へ】\r\n\r\n試用版は試用を目的とする場合に限りご使用いただけます。\r\nライセンス・キーは不要です。\r\nこのあと、ライセンス・キーの入力を求められた場合は、何も入力せずに次に進んでください。\r\n\r\n試用版は、最初に使用された日から起算して28日間（4週間）ご試用いただけます。\r\n\r\n使用許諾条件を必ずマニュアルでご確認いただいたうえでご試用ください。\r\n";
        public override string BuggySynchroChartLineFound => "【重要】SynchroChart_Line を最新版に更新してください\r\n\r\n古いバージョンの SynchroChart_Line が検出されました。\r\nこのバージョンとRF1と同時に使用すると、RF1のボタンが表示されなかったり、RF1がフリーズしたりする場合があります。\r\n\r\n必ず SynchroChart_Line v2.3 以降に更新してください。\r\n\r\n最新版をダウンロードするために SynchroChart_Line のウェブサイトを開きますか？";

        /// <summary>
        /// Takes one format argument for its single {0} placeholder.
        /// </summary>
        public override string Form1_InitialPageTitleHowDoYouWantToInstall => "{0} をインストールする方法をお選びください";

        public override string Form1_InitialPageEasyInstallationButton => "簡単インストール【推奨】 (&E)";

        /// <summary>
        /// The {0} placeholder appears twice, so a single format argument fills both occurrences.
        /// </summary>
        public override string Form1_InitialPageEasyInstallationDescription => "次のような理由がない限りは、簡単インストールをお選びください。\r\n・MT4を複数インストールしていて、個別に{0}をインストールするMT4を指定したい場合\r\n・MT4をポータブルインストールしている場合\r\n簡単インストールでは、インストール済みのMetaTrader 4 (MT4)を自動検出し、全てのMT4に{0}をインストールします。";

        public override string Form1_InitialPageExpertInstallationButton => "条件を指定してインストール (&X)";

        /// <summary>
        /// Each Font getter constructs a new Font on every read, so callers get a separate instance
        /// each time and own its disposal; sizes are in points, the default unit of this Font
        /// constructor.
        /// </summary>
        public override Font Form1_buttonInstall_Font => new Font("Meiryo UI", 10, FontStyle.Bold);

        public override Font Form1_listview1_Font => new Font("Meiryo UI", 9);
        public override Font Form1_label1_Font => new Font("Meiryo UI", 9, FontStyle.Bold);
        public override Font Form1_label2_Font => new Font("Meiryo UI", 12, FontStyle.Bold);
        public override Font Form1_buttonManuallyAddAnotherInstallation_Font => new Font("Meiryo UI", 9);
        /// <summary>
        /// The title and the initial-page buttons share the same 16-point bold setting but are
        /// still separate instances.
        /// </summary>
        public override Font Form1_labelInstallMethodTitle_Font => new Font("Meiryo UI", 16, FontStyle.Bold);
        public override Font Form1_InitialPageInstallationButtons_Font => new Font("Meiryo UI", 16, FontStyle.Bold);
        public override Font Form1_labelEasyInstallationDescriptions_Font => new Font("Meiryo UI", 9);
        public override Font Form1_buttonIHavePortableInstallations_Font => new Font("Meiryo UI", 12);
        public override Font Form1_buttonTellMeHowToGetMT4_Font => new Font("Meiryo UI", 12);
        public override Font Form1_labelNoMT4Found_Font => new Font("Meiryo UI", 10);
    }
}
