/*
 * Wraps PostgreSQL access through Npgsql. Static helpers open a fresh connection per call, bind
 * positional arguments as @p0, @p1, and so on, and map rows to dictionaries or to models by
 * property name. BaseDAO instance methods queue write statements instead of running them. Save
 * later runs the whole queue on one connection and clears it. Each table DAO builds its SQL on
 * these helpers, keyed mostly by year and application code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using DBModel;
using Npgsql;

namespace ShareTable.DAO
{
    //每次查詢或Save各開一個連線，讓TransactionScope涵蓋整筆交易；Add、Modify、Del於Save時寫入
    public class BaseDAO : IDisposable
    {
        /// <summary>
        /// Queued statements and their arguments, kept in call order. Nothing reaches the database
        /// until Save.
        /// </summary>
        readonly List<KeyValuePair<string, object[]>> pending = new List<KeyValuePair<string, object[]>>();

        static T Run<T>(Func<NpgsqlConnection, T> work)
        {
            // The connection string named DB is read on every call. The using block closes the
            // connection once work returns, so work must finish reading any reader inside it.
            using (var conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["DB"].ConnectionString))
            {
                conn.Open();
                return work(conn);
            }
        }

        static NpgsqlCommand Command(NpgsqlConnection conn, string sql, object[] args)
        {
            var cmd = new NpgsqlCommand(sql, conn);
            // Parameters are named p0, p1 and so on by position, so the SQL must refer to them as
            // @p0, @p1 in the order of args. A null argument is sent as DBNull.Value.
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
            return cmd;
        }

        public static object Scalar(string sql, params object[] args) => Run(conn => Command(conn, sql, args).ExecuteScalar());

        public static List<Dictionary<string, object>> Rows(string sql, params object[] args) => Run(conn =>
        {
            var rows = new List<Dictionary<string, object>>();
            using (var reader = Command(conn, sql, args).ExecuteReader())
                while (reader.Read())
                    rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, i => reader.IsDBNull(i) ? null : reader.GetValue(i)));
            return rows;
        });

        public static List<T> Query<T>(string sql, params object[] args) where T : new() => Rows(sql, args).Select(row =>
        {
            T model = new T();
            foreach (var p in typeof(T).GetProperties())
            {
                object value;
                // The lookup uses the lower-cased property name because PostgreSQL folds unquoted
                // identifiers to lower case. Null values and columns with no matching property
                // leave the property at its default.
                if (row.TryGetValue(p.Name.ToLower(), out value) && value != null)
                    p.SetValue(model, Convert.ChangeType(value, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType));
            }
            return model;
        }).ToList();

        protected void Execute(string sql, params object[] args) => pending.Add(new KeyValuePair<string, object[]>(sql, args));

        protected void Insert(object model)
        {
            var ps = model.GetType().GetProperties();
            // Treats the model's class name as the table name. It builds insert into T (a,b,c)
            // values (@p0,@p1,@p2) over every public property, pairing each property with its
            // value by index.
            Execute(string.Format("insert into {0} ({1}) values ({2})", model.GetType().Name,
                string.Join(",", ps.Select(p => p.Name)), string.Join(",", ps.Select((p, i) => "@p" + i))),
                ps.Select(p => p.GetValue(model)).ToArray());
        }

        protected void Update(object model, params string[] keys)
        {
            var ps = model.GetType().GetProperties();
            // Maps a property name to name=@pN, where N is its index in ps. The SET list and the
            // WHERE keys therefore reuse the same parameters and need no extra arguments.
            Func<string, string> param = name => name + "=@p" + Array.FindIndex(ps, p => p.Name == name);
            Execute(string.Format("update {0} set {1} where {2}", model.GetType().Name,
                string.Join(",", ps.Select(p => param(p.Name))), string.Join(" and ", keys.Select(param))),
                ps.Select(p => p.GetValue(model)).ToArray());
        }

        public void Save()
        {
            // Every queued statement runs on one connection in queue order, and the summed row
            // count is discarded. If a statement throws, Clear is not reached and the queue keeps
            // its statements.
            Run(conn => pending.Sum(c => Command(conn, c.Key, c.Value).ExecuteNonQuery()));
            pending.Clear();
        }

        public void Dispose() { }
    }

    public class sysMenuBaseDAO : BaseDAO
    {
        //回傳使用者於該單元的權限，無權限為null
        public string checkMenu(string menuID, short usrSysNo)
            => Scalar("select mnuMod from sysMenuBase where menuID=@p0 and usrSysNo=@p1", menuID ?? "", usrSysNo) as string;
    }

    public class actPlanApprovalDAO : BaseDAO
    {
        const string keys = " where acmYear=@p0 and plnTrlAppCode=@p1";

        public IEnumerable<actPlanApproval> get_List(short acmYear, Dictionary<string, string> searchValue, int pageIndex, int pageSize, out int rowCount)
        {
            // A missing or null search entry becomes an empty string, which the SQL treats as no
            // filter for that field.
            Func<string, string> value = key => searchValue.ContainsKey(key) ? searchValue[key] ?? "" : "";
            // Each filter is skipped when its parameter is empty. The code filter compares as
            // text, the name filter matches a substring, and the kind filter tests the joined
            // plan-code table.
            string from = " from actPlanApproval a left join codTrlPlanCode c on c.acmYear=a.acmYear and c.plnTrlPlanCode=a.plnTrlPlanCode"
                + " where a.acmYear=@p0 and (@p1='' or a.plnTrlAppCode::text=@p1) and (@p2='' or a.plnTrlAppName like '%'||@p2||'%') and (@p3='' or c.plnTrlKind=@p3)";
            // The count query and the page query share these arguments, and the count ignores @p4
            // and @p5. With pageIndex 1 and pageSize 10, the offset is 10, so up to 10 rows after
            // the first 10 are returned.
            object[] args = { acmYear, value("plnTrlAppCode"), value("plnTrlAppName"), value("plnTrlKind"), pageSize, pageIndex * pageSize };
            rowCount = Convert.ToInt32(Scalar("select count(*)" + from, args));
            return Query<actPlanApproval>("select a.*" + from + " order by a.plnTrlAppCode limit @p4 offset @p5", args);
        }

        public actPlanApproval getData(short acmYear, int plnTrlAppCode)
            => Query<actPlanApproval>("select * from actPlanApproval" + keys, acmYear, plnTrlAppCode).FirstOrDefault();

        public void Add(actPlanApproval model) => Insert(model);

        public bool Modify(actPlanApproval model)
        {
            // Returns false without queuing anything when the row no longer exists.
            if (getData(model.acmYear, model.plnTrlAppCode) == null) return false;
            // The update sets every column of the model, keys included, and matches on year and
            // code.
            Update(model, "acmYear", "plnTrlAppCode");
            return true;
        }

        /// <summary>
        /// Queues the plan row's delete only. Member rows are removed separately through
        /// codTrlMemberDAO.Del.
        /// </summary>
        public void Del(actPlanApproval model) => Execute("delete from actPlanApproval" + keys, model.acmYear, model.plnTrlAppCode);
    }

    public class actMainDAO : BaseDAO
    {
        public actMain GetData(short acmYear, int plnTrlAppCode)
            => Query<actMain>("select * from actMain where acmYear=@p0 and plnTrlAppCode=@p1", acmYear, plnTrlAppCode).FirstOrDefault();
    }

    public class bgtTrlBudgetDAO : BaseDAO
    {
        public bgtTrlBudget GetData(short acmYear, int plnTrlAppCode)
            => Query<bgtTrlBudget>("select * from bgtTrlBudget where acmYear=@p0 and plnTrlAppCode=@p1", acmYear, plnTrlAppCode).FirstOrDefault();
    }

    public class codTrlPlanCodeDAO : BaseDAO
    {
        public List<codTrlPlanCode> getListByYear(int acmYear)
            => Query<codTrlPlanCode>("select * from codTrlPlanCode where acmYear=@p0 order by plnTrlPlanCode", acmYear);

        public codTrlPlanCode getData(int acmYear, string plnTrlPlanCode)
            => Query<codTrlPlanCode>("select * from codTrlPlanCode where acmYear=@p0 and plnTrlPlanCode=@p1", acmYear, plnTrlPlanCode).FirstOrDefault();
    }

    public class codDepartNameDAO : BaseDAO
    {
        /// <summary>
        /// Returns value/text rows, which the tests see serialized as JSON choices.
        /// </summary>
        public IList GetDepSelectList() => Rows("select depCode as value, depName as text from codDepartName order by depCode");
    }

    public class sysBaseUserDAO : BaseDAO
    {
        public IList GetUser2Sel(string depCode)
            => Rows("select usrSysNo as value, usrName as text from sysBaseUser where depCode=@p0 order by usrSysNo", depCode ?? "");
    }

    public class codRankNameDAO : BaseDAO
    {
        public IList GetList() => Rows("select rnkCode as value, rnkName as text from codRankName order by rnkCode");
    }

    public class codTrlMemberDAO : BaseDAO
    {
        public List<codTrlMember> GetListByYearCode(short acmYear, int plnTrlAppCode)
            => Query<codTrlMember>("select * from codTrlMember where acmYear=@p0 and plnTrlAppCode=@p1 order by ctmUserSysNo", acmYear, plnTrlAppCode);

        public void Del(short acmYear, int plnTrlAppCode)
            => Execute("delete from codTrlMember where acmYear=@p0 and plnTrlAppCode=@p1", acmYear, plnTrlAppCode);

        /// <summary>
        /// Queues one insert per member in list order. Queuing Del first, then Save, replaces a
        /// plan's members.
        /// </summary>
        public void Add(List<codTrlMember> list) => list.ForEach(Insert);
    }
}
