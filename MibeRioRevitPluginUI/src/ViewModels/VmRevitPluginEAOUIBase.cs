/*
 * Abstract base for view models that take the Revit application handles, an EAO model, an async
 * context and a contract ID at construction and keep them for subclasses. Subclasses supply saving
 * to EAO, saving to Revit, raising all change notifications and building the UI address. They pass
 * results to listeners through the success event. Setting the address raises a change notification
 * so bound views refresh.
 */
using Autodesk.Revit.ApplicationServices;
using CefSharp;
using MibeRio.EaoRevit.EaoModel;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.Revit.Plugin.UI.Global;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace MibeRio.Revit.Plugin.UI.ViewModels
{
    /// <summary>
    /// EAOUI操作用抽象クラス
    /// </summary>    
    public abstract class VmRevitPluginEAOUIBase : VmRevitPluginBase
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ContractID">EAO契約ID</param>
        protected VmRevitPluginEAOUIBase(Application Application, Autodesk.Revit.UI.UIApplication UIApplication, EaoModel EaoModel, AsyncContext TopAsyncContext, string ContractID)
        {
            m_Application = Application;
            m_EaoModel = EaoModel;
            m_TopAsyncContext = TopAsyncContext;
            m_UIApplication = UIApplication;
            // Unlike the other fields, the contract ID is not readonly, so it can be changed after
            // construction.
            m_ContractID = ContractID;
        }
        #endregion

        #region インスタンス変数
        /// <summary>Revitアプリケーション</summary>
        internal readonly Application m_Application;
        /// <summary>EAOモデル</summary>
        internal readonly EaoModel m_EaoModel;
        /// <summary>同期UIコンテキスト</summary>
        internal readonly AsyncContext m_TopAsyncContext;
        /// <summary>Revit操作用</summary>
        internal readonly Autodesk.Revit.UI.UIApplication m_UIApplication;
        /// <summary>EAO契約ID</summary>
        internal string m_ContractID;
        /// <summary>EAOのURL</summary>
        private Uri m_EAOUIAdress;

        #endregion

        #region プロパティ
        /// <summary>
        /// EAOのURIの受け渡し
        /// </summary>
        public Uri EAOUIAdress
        {
            // Getter_Setter
            get => m_EAOUIAdress;
            // The notification name is a literal string, so it must be renamed together with the
            // property or bound views stop refreshing.
            set
            {
                // 値の格納
                m_EAOUIAdress = value;
                // 変更通知
                RaisePropertyChanged("EAOUIAdress");
            }
        } //プロパティ
        #endregion

        #region 外部イベント
        /// <summary>
        /// contract情報の更新時にUI更新させるためのイベント
        /// </summary>
        public event OnSuccessEventHandler OnSuccess;
        /// <summary>
        /// Listeners receive the raising view model as sender and the event data as e.
        /// </summary>
        public delegate void OnSuccessEventHandler(object sender, EAOUIConsolEvent e);
        /// <summary>
        /// The null-conditional call makes raising a no-op when nobody has subscribed, so
        /// subclasses can call it without checking.
        /// </summary>
        internal void InvokeSuccess(EAOUIConsolEvent e) => OnSuccess?.Invoke(this, e);
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// EAO上に保存
        /// </summary>
        public abstract Task<bool> CreateInEAO();
        /// <summary>
        /// 全プロパティ変更通知を発出する
        /// </summary>
        public abstract void RaiseAllPropertyChanged();
        /// <summary>
        /// Revit側に保存
        /// </summary>
        public abstract Task<bool> SaveToRevit();
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// URLをURIに格納する
        /// </summary>
        internal abstract void SetEAOUIURI(bool Edit);
        /// <summary>
        /// URLをURIに格納する
        /// </summary>
        internal void SetEAOUIURI()
        {
            // Calls the abstract overload with Edit set to false.
            SetEAOUIURI(false);
        }
        #endregion
    } //クラス
} //名前空間
