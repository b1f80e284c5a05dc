namespace UI.PlanApproval.Web.FrmPlanApproval {
    
    
    /// <summary>
    /// Default 的相容類別。
    /// </summary>
    /// <remarks>
    /// 自動產生的欄位。
    /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
    /// </remarks>
    public partial class Default {
        
        /// <summary>
        /// form1 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// pnlSearch 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Panel pnlSearch;
        
        /// <summary>
        /// txtplnTrlAppCode 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtplnTrlAppCode;
        
        /// <summary>
        /// txtplnTrlAppName 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtplnTrlAppName;
        
        /// <summary>
        /// ddlplnTrlKind 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlplnTrlKind;
        
        /// <summary>
        /// btnSearch 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnSearch;
        
        /// <summary>
        /// btnSearchClear 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnSearchClear;
        
        /// <summary>
        /// hdfMenuID 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdfMenuID;
        
        /// <summary>
        /// GridView1 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.WebControls.GridView GridView1;
        
        /// <summary>
        /// divPagination 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Panel divPagination;
        
        /// <summary>
        /// btnPage 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnPage;
        
        /// <summary>
        /// hdfPageIndex 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField hdfPageIndex;
        
        /// <summary>
        /// hdfPageSize 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField hdfPageSize;
        
        /// <summary>
        /// hdfItemsCount 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField hdfItemsCount;
        
        /// <summary>
        /// hdfSelectedIndex 控制項。
        /// </summary>
        /// <remarks>
        /// 自動產生的欄位。
        /// 若要進行修改，請將欄位宣告從設計工具檔移至程式碼後置檔。
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField hdfSelectedIndex;
    }
}
