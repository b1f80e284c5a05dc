/*
 * Plain row models whose class names match table names and whose properties match columns. BaseDAO
 * builds SQL and maps results by these names, so renaming a class or property changes the SQL it
 * produces.
 */
using System;

namespace DBModel
{
    /// <summary>
    /// A plan is identified by acmYear plus plnTrlAppCode. Update writes every property listed
    /// here.
    /// </summary>
    public class actPlanApproval
    {
        public short acmYear { get; set; }
        public int plnTrlAppCode { get; set; }
        public string plnTrlPlanCode { get; set; }
        public string plnTrlAppName { get; set; }
        public string appTrlCountry { get; set; }
        public string appTrlCity { get; set; }
        /// <summary>
        /// Nullable dates let empty text boxes and SQL nulls map to null through DataFunc.SetModel
        /// and BaseDAO.Query.
        /// </summary>
        public DateTime? appTrlSDate { get; set; }
        public DateTime? appTrlEDate { get; set; }
        public string plnModifyFlag { get; set; }
        public string plnModifyPrjNo { get; set; }
        public DateTime? plnModifyDate { get; set; }
        public short codCodeVer { get; set; }
        public string codModifyUser { get; set; }
        public DateTime? codModifyDTime { get; set; }
    }

    public class codTrlPlanCode
    {
        public short acmYear { get; set; }
        public string plnTrlPlanCode { get; set; }
        public string plnTrlPlanName { get; set; }
        public string plnTrlKind { get; set; }
    }

    public class codTrlMember
    {
        public short acmYear { get; set; }
        public int plnTrlAppCode { get; set; }
        public string ctmDepCode { get; set; }
        public short ctmUserSysNo { get; set; }
        public string ctmRankCode { get; set; }
        public string ctmModifyUser { get; set; }
        public DateTime? ctmModifyDTime { get; set; }
    }

    /// <summary>
    /// Only key columns are mapped. The tests insert a row here to mark a plan as in use.
    /// </summary>
    public class actMain
    {
        public short acmYear { get; set; }
        public int plnTrlAppCode { get; set; }
    }

    public class bgtTrlBudget
    {
        public short acmYear { get; set; }
        public int plnTrlAppCode { get; set; }
    }
}
