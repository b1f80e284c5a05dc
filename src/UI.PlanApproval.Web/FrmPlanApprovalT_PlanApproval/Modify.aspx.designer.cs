namespace UI.PlanApproval.Web.FrmPlanApprovalT_PlanApproval {
    
    
    public partial class Modify {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl editDiv;
        
        protected global::System.Web.UI.WebControls.Panel panInput;
        
        protected global::System.Web.UI.WebControls.TextBox txtplnTrlAppCode;
        
        protected global::System.Web.UI.WebControls.DropDownList ddlplnTrlPlanCode;
        
        protected global::System.Web.UI.WebControls.TextBox txtplnTrlAppName;
        
        protected global::System.Web.UI.WebControls.TextBox txtappTrlCountry;
        
        protected global::System.Web.UI.WebControls.TextBox txtappTrlCity;
        
        protected global::System.Web.UI.WebControls.TextBox txtappTrlSDate;
        
        protected global::System.Web.UI.WebControls.TextBox txtappTrlEDate;
        
        protected global::System.Web.UI.WebControls.Panel panplnModify;
        
        protected global::System.Web.UI.WebControls.CheckBox chkplnModifyFlag;
        
        protected global::System.Web.UI.WebControls.TextBox txtplnModifyPrjNo;
        
        protected global::System.Web.UI.WebControls.TextBox txtplnModifyDate;
        
        protected global::System.Web.UI.WebControls.HiddenField hdfTrlMember;
        
        protected global::System.Web.UI.WebControls.HiddenField hdfFormStatus;
        
        protected global::System.Web.UI.WebControls.Panel Panel1;
        
        protected global::System.Web.UI.WebControls.Button btnDelete;
        
        protected global::System.Web.UI.WebControls.Button btnSave;
        
        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
