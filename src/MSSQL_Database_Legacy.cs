/*
 * Wraps one SQL Server connection, built from a configured connection string, behind methods that
 * run raw query text, stored procedures and two parameterized UPDATE statements on tbl_valuator.
 * Every database method uses the same SqlConnection field. The command-based methods open it,
 * execute, and close it again in a finally block, while the adapter-based reads let Fill open and
 * close it. Because the one connection is opened per call, calls on a single instance must not
 * overlap. Write methods report their outcome in one of three ways: a one-column table that gains
 * a Failed row on error, the affected-row count or exception text as a string, or a procedure's
 * output string.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;

namespace TalriNex
{

    /// <summary>
    /// Keeps no open connection between calls; what persists is the connection object and, from the
    /// Get methods, the last adapter and DataSet they created.
    /// </summary>
    public class MSSQL_Database_Legacy : IDisposable
    {
        /// <summary>
        /// Created once in the constructor and never replaced; only its open or closed state
        /// changes, so a second Open while another call still holds it open throws
        /// InvalidOperationException.
        /// </summary>
        SqlConnection SqlCon;
        SqlDataAdapter SqlAdapt;
        /// <summary>
        /// Reassigned by each GetDataSet or GetDataTable call, so this field (and Dispose) only
        /// ever sees the adapter from the most recent call.
        /// </summary>
        SqlDataAdapter SqlAdaptTemp;
        SqlCommand cmd;

        DataSet ds;
        /// <summary>
        /// Also reassigned per Get call; GetDataSet returns this very object, so the caller and the
        /// field share one DataSet until the next Get call assigns a new one.
        /// </summary>
        DataSet temp;
        DataSet dstemp;
        DataSet dstemp1;

        public MSSQL_Database_Legacy(IConfiguration configuration)
        {
            // Fails fast on a missing configuration object instead of a NullReferenceException at
            // the lookup below.
            ArgumentNullException.ThrowIfNull(configuration);

            // Reads the entry named RENVILOR from the ConnectionStrings section; blank or
            // whitespace values are rejected so a bad setup surfaces at construction rather than
            // at the first Open.
            var connectionString = configuration.GetConnectionString("RENVILOR");
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new InvalidOperationException("Connection string 'RENVILOR' is not configured.");
            }

            // The connection is only constructed here, not opened; each database method opens and
            // closes it around its own command, so between calls it stays closed.
            SqlCon = new SqlConnection(connectionString);
        }

        /// <summary>
        /// Runs QueryString as plain command text and returns every result set it produces; Fill
        /// opens the closed connection itself and closes it afterward. Tables are named Test,
        /// Test1, Test2 and so on in result-set order, e.g. a batch of two SELECTs yields Test and
        /// Test1.
        /// </summary>
        public DataSet GetDataSet(string QueryString)
        {
            SqlAdaptTemp = new SqlDataAdapter(QueryString, SqlCon);
            temp = new DataSet();
            // CommandTimeout is in seconds: 5000 lets a query run for roughly 83 minutes before
            // the client gives up, far beyond the 30-second default.
            SqlAdaptTemp.SelectCommand.CommandTimeout = 5000;
            SqlAdaptTemp.Fill(temp, "Test");
            return temp;
        }

        /// <summary>
        /// Same fill as GetDataSet but hands back only the first result set; a query that yields no
        /// result set leaves the DataSet with no tables and Tables[0] throws
        /// IndexOutOfRangeException.
        /// </summary>
        public DataTable GetDataTable(string QueryString)
        {
            SqlAdaptTemp = new SqlDataAdapter(QueryString, SqlCon);
            temp = new DataSet();
            SqlAdaptTemp.SelectCommand.CommandTimeout = 5000;
            SqlAdaptTemp.Fill(temp, "Test");

            return temp.Tables[0];
        }

        /// <summary>
        /// Returns the second result set, so QueryString must produce at least two; with a batch
        /// like SELECT ...; SELECT ... this is the table Fill named Test1.
        /// </summary>
        public DataTable GetDataTable_New(string QueryString)
        {
            SqlAdaptTemp = new SqlDataAdapter(QueryString, SqlCon);
            temp = new DataSet();
            SqlAdaptTemp.SelectCommand.CommandTimeout = 5000;
            SqlAdaptTemp.Fill(temp, "Test");

            return temp.Tables[1];
        }
        /// <summary>
        /// Builds a detached one-row table named Error holding the fixed marker Error and the given
        /// detail, so callers can return a failure in the same DataTable shape as query results; it
        /// touches no database.
        /// </summary>
        public DataTable ErrorTable(String ErrorDetail)
        {
            DataTable Error_Table = new DataTable();
            Error_Table.TableName = "Error";
            Error_Table.Columns.Add("Error", typeof(string));
            Error_Table.Columns.Add("ErrorDetail", typeof(string));
            // Rows.Add() with no values appends an empty row, which the next two lines fill
            // through index 0.
            Error_Table.Rows.Add();
            Error_Table.Rows[0]["Error"] = "Error";
            Error_Table.Rows[0]["ErrorDetail"] = ErrorDetail;

            return Error_Table;
        }

        /// <summary>
        /// Mirror of ErrorTable for success; a caller can tell the two apart by TableName or by the
        /// first column's name, Success versus Error.
        /// </summary>
        public DataTable SuccessTable(String SuccessDetail)
        {
            DataTable Success_Table = new DataTable();
            Success_Table.TableName = "Success";
            Success_Table.Columns.Add("Success", typeof(string));
            Success_Table.Columns.Add("SuccessDetail", typeof(string));
            Success_Table.Rows.Add();
            Success_Table.Rows[0]["Success"] = "Success";
            Success_Table.Rows[0]["SuccessDetail"] = SuccessDetail;

            return Success_Table;
        }

        /// <summary>
        /// Calls usp_upd_recheck_script_status for one total-marks id. The returned table has one
        /// string column named result and stays empty when the procedure runs; any exception is
        /// caught and becomes a single row holding Failed, so callers judge the outcome by row
        /// count, not by an exception.
        /// </summary>
        public DataTable RePublihQC(string pin_total_marks_info_id)
        {
            string Result = "-1";
            DataTable Result_Table = new DataTable();
            Result_Table.TableName = "test1";
            Result_Table.Columns.Add("result", typeof(string));
            try
            {
                SqlCommand cmd = new SqlCommand("usp_upd_recheck_script_status", SqlCon);
                // StoredProcedure makes the command text a procedure name and sends parameters by
                // name, so each name added below must match the procedure's declaration.
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("@pin_total_marks_info_id", pin_total_marks_info_id);

                // Open sits inside the try, so a connection failure also ends up as a Failed row
                // rather than an exception.
                SqlCon.Open();
                Result = cmd.ExecuteNonQuery().ToString();
                SqlCon.Close();
                cmd.Dispose();
            }
            catch (Exception ErrorVariable)
            {
                Result_Table.Rows.Add("Failed");
            }
            finally
            {
                // Close runs again here to cover the exception path; closing an already closed
                // SqlConnection does nothing, so the second close after success is harmless.
                SqlCon.Close();
            }

            return Result_Table;
        }

        /// <summary>
        /// Passes principal contact and bank details plus the acting user code and id to
        /// usp_InsUpd_college_principal_details; reporting matches RePublihQC, with an empty table
        /// on success and one Failed row on any exception.
        /// </summary>
        public DataTable InsertPrincipalMaster(string cad_name, string cad_mobile, string cad_emailid, string cad_college_info_id, string cad_bankUserName, string cad_bank_AcNo, string cad_bank_IFSCCode, string cad_bank_name, string cad_branch_name, string UserName, int cad_info_id)
        {
            string Result = "-1";
            DataTable Result_Table = new DataTable();
            Result_Table.TableName = "test1";
            Result_Table.Columns.Add("result", typeof(string));
            try
            {

                SqlCommand cmd = new SqlCommand("usp_InsUpd_college_principal_details", SqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("@pin_admin_name", cad_name);
                cmd.Parameters.AddWithValue("@pin_mobile_no", cad_mobile);
                cmd.Parameters.AddWithValue("@pin_emalid", cad_emailid);
                cmd.Parameters.AddWithValue("@pin_college_id", cad_college_info_id);
                // cad_mobile is bound twice, as both the mobile number and the personal mobile, so
                // the procedure always receives the same value for both.
                cmd.Parameters.AddWithValue("@pin_personal_mobile", cad_mobile);
                cmd.Parameters.AddWithValue("@pin_bank_user_name", cad_bankUserName);
                cmd.Parameters.AddWithValue("@pin_bank_ac_no", cad_bank_AcNo);
                cmd.Parameters.AddWithValue("@pin_ifsc_code", cad_bank_IFSCCode);
                cmd.Parameters.AddWithValue("@pin_bank_name", cad_bank_name);
                cmd.Parameters.AddWithValue("@pin_branch_name", cad_branch_name);
                cmd.Parameters.AddWithValue("@pin_user_code", UserName);
                // cad_info_id is the only int argument; AddWithValue infers an int SQL type from
                // it, while every other value goes as a string.
                cmd.Parameters.AddWithValue("@pin_admin_id", cad_info_id);

                SqlCon.Open();
                Result = cmd.ExecuteNonQuery().ToString();
                SqlCon.Close();
                cmd.Dispose();
            }
            catch (Exception ErrorVariable)
            {
                Result_Table.Rows.Add("Failed");
            }
            finally
            {
                SqlCon.Close();
            }

            return Result_Table;
        }

        /// <summary>
        /// Same argument list, parameter binding and empty-or-Failed reporting as
        /// InsertPrincipalMaster, but it targets usp_InsUpd_college_coordinator_details.
        /// </summary>
        public DataTable InsertCoordinatorMaster(string cad_name, string cad_mobile, string cad_emailid, string cad_college_info_id, string cad_bankUserName, string cad_bank_AcNo, string cad_bank_IFSCCode, string cad_bank_name, string cad_branch_name, string UserName, int cad_info_id)
        {
            string Result = "-1";
            DataTable Result_Table = new DataTable();
            Result_Table.TableName = "test1";
            Result_Table.Columns.Add("result", typeof(string));
            try
            {

                SqlCommand cmd = new SqlCommand("usp_InsUpd_college_coordinator_details", SqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("@pin_admin_name", cad_name);
                cmd.Parameters.AddWithValue("@pin_mobile_no", cad_mobile);
                cmd.Parameters.AddWithValue("@pin_emalid ", cad_emailid);
                cmd.Parameters.AddWithValue("@pin_college_id", cad_college_info_id);
                cmd.Parameters.AddWithValue("@pin_personal_mobile", cad_mobile);
                cmd.Parameters.AddWithValue("@pin_bank_user_name", cad_bankUserName);
                cmd.Parameters.AddWithValue("@pin_bank_ac_no", cad_bank_AcNo);
                cmd.Parameters.AddWithValue("@pin_ifsc_code", cad_bank_IFSCCode);
                cmd.Parameters.AddWithValue("@pin_bank_name", cad_bank_name);
                cmd.Parameters.AddWithValue("@pin_branch_name", cad_branch_name);
                cmd.Parameters.AddWithValue("@pin_user_code", UserName);
                cmd.Parameters.AddWithValue("@pin_admin_id", cad_info_id);

                SqlCon.Open();
                Result = cmd.ExecuteNonQuery().ToString();
                SqlCon.Close();
                cmd.Dispose();
            }
            catch (Exception ErrorVariable)
            {
                Result_Table.Rows.Add("Failed");
            }
            finally
            {
                SqlCon.Close();
            }

            return Result_Table;
        }

        public DataTable UpdateFacultyDetails(string pin_facid, string pin_contactno, string pin_email, string pin_status)
        {
            string Result = "-1";
            DataTable Result_Table = new DataTable();
            Result_Table.TableName = "test1";
            Result_Table.Columns.Add("result", typeof(string));
            try
            {
                SqlCommand cmd = new SqlCommand("ups_UpdFcaultyDetails", SqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("@pin_username", pin_facid);
                cmd.Parameters.AddWithValue("@pin_ContactNo", pin_contactno);
                cmd.Parameters.AddWithValue("@pin_EmailId", pin_email);
                cmd.Parameters.AddWithValue("@pin_status", pin_status);

                SqlCon.Open();
                Result = cmd.ExecuteNonQuery().ToString();
                SqlCon.Close();
                cmd.Dispose();
            }
            catch (Exception ErrorVariable)
            {
                Result_Table.Rows.Add("Failed");
            }
            finally
            {
                SqlCon.Close();
            }

            return Result_Table;
        }
        public DataTable Insert_FacultySubWiseScriptAllocation(string course, string userid, string subject, string Assignedscripts)
        {
            string Result = "-1";
            DataTable Result_Table = new DataTable();
            Result_Table.TableName = "test1";
            Result_Table.Columns.Add("result", typeof(string));
            try
            {

                SqlCommand cmd = new SqlCommand("usp_InsUpd_FacultySubWiseScriptAllocation", SqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("@pin_course", course);
                cmd.Parameters.AddWithValue("@pin_user_id", userid);
                cmd.Parameters.AddWithValue("@pin_subject_id", subject);
                cmd.Parameters.AddWithValue("@pin_ValSubAllStr", Assignedscripts);

                SqlCon.Open();
                Result = cmd.ExecuteNonQuery().ToString();
                SqlCon.Close();
                cmd.Dispose();
            }
            catch (Exception ErrorVariable)
            {
                Result_Table.Rows.Add("Failed");
            }
            finally
            {
                SqlCon.Close();
            }

            return Result_Table;
        }

        /// <summary>
        /// Sends a faculty id, subject id and deallocation count, all passed as text exactly as
        /// given, to usp_updfacultysubjectdeallocation; empty table on success, one Failed row on
        /// exception.
        /// </summary>
        public DataTable UpdateFacultyDeAllocatedCount_College(string Facltyid, string subid, string deallocnt)
        {
            string Result = "-1";
            DataTable Result_Table = new DataTable();
            Result_Table.TableName = "test1";
            Result_Table.Columns.Add("result", typeof(string));
            try
            {
                SqlCommand cmd = new SqlCommand("usp_updfacultysubjectdeallocation", SqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("@pin_valuator_id", Facltyid);
                cmd.Parameters.AddWithValue("@pin_subject_id", subid);
                cmd.Parameters.AddWithValue("@pin_dealloctcnt", deallocnt);

                SqlCon.Open();
                Result = cmd.ExecuteNonQuery().ToString();
                SqlCon.Close();
                cmd.Dispose();
            }
            catch (Exception ErrorVariable)
            {
                Result_Table.Rows.Add("Failed");
            }
            finally
            {
                SqlCon.Close();
            }

            return Result_Table;
        }

        /// <summary>
        /// Updates bank fields and PAN on the tbl_valuator row matching both user_id and user_code
        /// through a parameterized UPDATE. Returns the affected-row count as text, e.g. "1" when
        /// one row matched and "0" when the id and code pair matched nothing; on any exception it
        /// returns the exception's full text instead, so callers cannot assume the result is
        /// numeric.
        /// </summary>
        public string UpdateBankDetails(string bank_ac_no, string bank_name, string bank_address, string ifsc_code, string pan, string user_id, string user_code)
        {
            string Result = "-1";
            try
            {
                // Here the connection opens before the command is built; both steps are inside the
                // try, so an Open failure comes back as text like any other error.
                SqlCon.Open();
                SqlCommand cmd = new SqlCommand("update tbl_valuator set bank_ac_no=@bank_ac_no,bank_name=@bank_name,bank_address=@bank_address,ifsc_code=@ifsc_code,pan=@pan where user_id=@user_id and user_code=@user_code", SqlCon);
                cmd.CommandType = CommandType.Text;
                // A parameter whose value is null is not sent at all and the server reports it as
                // missing, so each null argument becomes an empty string; a null user_id or
                // user_code then matches only rows whose value is empty.
                cmd.Parameters.AddWithValue("@bank_ac_no", bank_ac_no ?? string.Empty);
                cmd.Parameters.AddWithValue("@bank_name", bank_name ?? string.Empty);
                cmd.Parameters.AddWithValue("@bank_address", bank_address ?? string.Empty);
                cmd.Parameters.AddWithValue("@ifsc_code", ifsc_code ?? string.Empty);
                cmd.Parameters.AddWithValue("@pan", pan ?? string.Empty);
                cmd.Parameters.AddWithValue("@user_id", user_id ?? string.Empty);
                cmd.Parameters.AddWithValue("@user_code", user_code ?? string.Empty);
                Result = cmd.ExecuteNonQuery().ToString();
                cmd.Dispose();
                SqlCon.Close();
            }
            catch (Exception ex)
            {
                Result = ex.ToString();
            }
            finally
            {
                SqlCon.Close();
            }
            return Result;
        }

        /// <summary>
        /// Stores a face value and a date string for a valuator code through the
        /// InsertIntoTblValuatorFace procedure and returns the affected-row count as text, or the
        /// exception text on failure. Arguments are passed as given, without the null-to-empty
        /// replacement the UPDATE methods use.
        /// </summary>
        public string InsertIntoTblValuatorFace(string user_code, string face, string date)
        {
            string Result = "-1";
            DataTable Result_Table = new DataTable();
            Result_Table.TableName = "test1";
            Result_Table.Columns.Add("result", typeof(string));
            try
            {
                SqlCommand cmd = new SqlCommand("InsertIntoTblValuatorFace", SqlCon);
                cmd.CommandType = CommandType.StoredProcedure;


                cmd.Parameters.AddWithValue("@user_code", user_code);
                cmd.Parameters.AddWithValue("@face", face);
                cmd.Parameters.AddWithValue("@date", date);
                SqlCon.Open();
                // If the procedure suppresses row counts with SET NOCOUNT ON, ExecuteNonQuery
                // yields -1 and the result reads "-1" even when the call succeeded.
                Result = cmd.ExecuteNonQuery().ToString();
                SqlCon.Close();
                cmd.Dispose();
            }
            catch (Exception ex)
            {
                Result = ex.ToString();
            }
            finally
            {
                SqlCon.Close();
            }
            return Result;
        }

        /// <summary>
        /// Writes password as given into user_password and sets Register_Status to '1' for the row
        /// matching user_id and user_code; the return follows UpdateBankDetails, the affected-row
        /// count as text or the exception text.
        /// </summary>
        public string onUpdatePassword(string password, string user_id, string user_code)
        {
            string Result = "-1";
            try
            {
                SqlCon.Open();
                // Both columns change in one statement, so the status flag is set exactly when the
                // password is written; a result of "0" means neither changed.
                SqlCommand cmd = new SqlCommand("update tbl_valuator set user_password=@user_password,Register_Status='1' where user_id=@user_id and user_code=@user_code", SqlCon);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@user_password", password ?? string.Empty);
                cmd.Parameters.AddWithValue("@user_id", user_id ?? string.Empty);
                cmd.Parameters.AddWithValue("@user_code", user_code ?? string.Empty);
                Result = cmd.ExecuteNonQuery().ToString();
                cmd.Dispose();
                SqlCon.Close();
            }
            catch (Exception ex)
            {
                Result = ex.ToString();
            }
            finally
            {
                SqlCon.Close();
            }
            return Result;
        }

        /// <summary>
        /// Sends a course, a subject and a college allocation string to
        /// usp_InsUpdate_scriptAllocation; reporting is the empty-or-Failed table used by the other
        /// procedure wrappers.
        /// </summary>
        public DataTable Sectionwise_InsertscriptAllocation(string course, string subject, string Assignedscripts)
        {
            string Result = "-1";
            DataTable Result_Table = new DataTable();
            Result_Table.TableName = "test1";
            Result_Table.Columns.Add("result", typeof(string));
            try
            {

                SqlCommand cmd = new SqlCommand("usp_InsUpdate_scriptAllocation", SqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("@pin_course", course);
                cmd.Parameters.AddWithValue("@pin_subject_id", subject);
                cmd.Parameters.AddWithValue("@pin_collge_alloctionStr", Assignedscripts);

                SqlCon.Open();
                Result = cmd.ExecuteNonQuery().ToString();
                SqlCon.Close();
                cmd.Dispose();
            }
            catch (Exception ErrorVariable)
            {
                Result_Table.Rows.Add("Failed");
            }
            finally
            {
                SqlCon.Close();
            }

            return Result_Table;
        }

        /// <summary>
        /// Returns the rows usp_GetEvaluationDashboard produces for one user and a date sent as
        /// text. There is no try/catch, so errors reach the caller; Fill opens and closes the
        /// connection itself, and with no CommandTimeout set the 30-second default applies.
        /// </summary>
        public DataTable EvaluationDadhboardDatewise(string userid, string date)
        {
            SqlCommand cmd = new SqlCommand("usp_GetEvaluationDashboard", SqlCon);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@pin_user_id", userid);
            cmd.Parameters.AddWithValue("@pin_date", date);
            // If the procedure returns several result sets, Fill into a single DataTable keeps
            // only the first.
            SqlDataAdapter adapt = new SqlDataAdapter(cmd);
            DataTable dt = new DataTable();
            adapt.Fill(dt);

            return dt;
        }

        /// <summary>
        /// Sends subject id, college id, the deallocation value and the acting user to
        /// usp_upd_SectionWiseCollSubjctAllocation; empty table on success, one Failed row on
        /// exception.
        /// </summary>
        public DataTable UpdateCollegeDeAllocatedCount(string pin_mcsa_subject_info_id, string pin_mcsa_college_info_id, string pin_DeAllocCollSub, string pin_userid)
        {
            string Result = "-1";
            DataTable Result_Table = new DataTable();
            Result_Table.TableName = "test1";
            Result_Table.Columns.Add("result", typeof(string));
            try
            {
                SqlCommand cmd = new SqlCommand("usp_upd_SectionWiseCollSubjctAllocation", SqlCon);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("@pin_subject_id", pin_mcsa_subject_info_id);
                cmd.Parameters.AddWithValue("@pin_college_id", pin_mcsa_college_info_id);
                cmd.Parameters.AddWithValue("@pin_DeAllocCollSub", pin_DeAllocCollSub);
                cmd.Parameters.AddWithValue("@pin_userid", pin_userid);

                SqlCon.Open();
                Result = cmd.ExecuteNonQuery().ToString();
                SqlCon.Close();
                cmd.Dispose();
            }
            catch (Exception ErrorVariable)
            {
                Result_Table.Rows.Add("Failed");
            }
            finally
            {
                SqlCon.Close();
            }

            return Result_Table;
        }

        /// <summary>
        /// Runs QueryString as command text for its side effects and discards the affected-row
        /// count. Nothing is caught: a failed Open or statement throws to the caller, and the
        /// finally still closes the connection when execution fails.
        /// </summary>
        public void ExecuteQuery(String QueryString)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = QueryString;
            cmd.Connection = SqlCon;
            // Open is outside the try, so if it throws there is nothing to close and the exception
            // leaves the method at once.
            SqlCon.Open();
            cmd.CommandTimeout = 5000;
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                SqlCon.Close();
            }
            cmd.Dispose();

        }

        public String InsertUpdateValuationDetails(DataSet ds)
        {
            SqlCommand cmd = new SqlCommand("COMEMPT_EVAL_SP_INSERTUPDATEVALUATIONDETAILS", SqlCon);
            cmd.CommandType = CommandType.StoredProcedure;
            // total_marks_id is read from the first row of Tables[0], the same table sent as the
            // structured parameter, so that table needs this column and at least one row.
            cmd.Parameters.AddWithValue("@pin_total_marks_id", ds.Tables[0].Rows[0]["total_marks_id"].ToString());
            // ToString turns a DBNull cell into an empty string, so a null header value reaches
            // the procedure as an empty string rather than NULL.
            cmd.Parameters.AddWithValue("@pin_valuator_id", ds.Tables[2].Rows[0]["pin_valuator_id"].ToString());
            cmd.Parameters.AddWithValue("@pin_status", ds.Tables[2].Rows[0]["pin_status"].ToString());
            cmd.Parameters.AddWithValue("@pin_total_marks", ds.Tables[2].Rows[0]["pin_total_marks"].ToString());
            cmd.Parameters.AddWithValue("@pin_time_taken", ds.Tables[2].Rows[0]["pin_time_taken"].ToString());
            cmd.Parameters.AddWithValue("@pin_ip", ds.Tables[2].Rows[0]["pin_ip"].ToString());
            cmd.Parameters.AddWithValue("@pin_macid", ds.Tables[2].Rows[0]["pin_macid"].ToString());
            cmd.Parameters.AddWithValue("@pin_script_comment", ds.Tables[2].Rows[0]["pin_script_comment"].ToString());
            cmd.Parameters.AddWithValue("@pin_marks_string", ds.Tables[2].Rows[0]["pin_marks_string"].ToString());
            // A Structured parameter sends the whole DataTable as a table-valued parameter of the
            // server type named in TypeName; columns are matched by position, so Tables[0]'s
            // column order and types must line up with that type.
            SqlParameter param = new SqlParameter("@pin_tt_question_marks", SqlDbType.Structured);
            param.TypeName = "tt_question_marks";
            param.Value = ds.Tables[0];
            cmd.Parameters.Add(param);
            param = new SqlParameter("@pin_tt_annotations", SqlDbType.Structured);
            param.TypeName = "tt_annotation";
            param.Value = ds.Tables[1];
            cmd.Parameters.Add(param);
            // The output parameter needs an explicit size; with 100, a longer string from the
            // procedure arrives cut to 100 characters.
            SqlParameter OpParam = new SqlParameter("@OutputString", SqlDbType.VarChar, 100);
            OpParam.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(OpParam);
            SqlCon.Open();
            cmd.CommandTimeout = 5000;
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                SqlCon.Close();
            }
            cmd.Dispose();
            // Reading Value after the connection closes works because output parameters are filled
            // when ExecuteNonQuery completes; as string yields null when the procedure leaves the
            // output NULL.
            return OpParam.Value as string;

        }

        /// <summary>
        /// Variant for COMEMPT_EVAL_SP_INSERTUPDATEVALUATIONDETAILS_NA: the total-marks id comes
        /// from pin_total_marks_id in Tables[2] instead of Tables[0], no marks string is sent,
        /// Tables[0] goes as tt_namarks and Tables[1] is not read. Tables[0] may therefore have no
        /// rows, while Tables[2] still needs a first row.
        /// </summary>
        public String InsertUpdateValuationDetails_NA(DataSet ds)
        {
            SqlCommand cmd = new SqlCommand("COMEMPT_EVAL_SP_INSERTUPDATEVALUATIONDETAILS_NA", SqlCon);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@pin_total_marks_id", ds.Tables[2].Rows[0]["pin_total_marks_id"].ToString());
            cmd.Parameters.AddWithValue("@pin_valuator_id", ds.Tables[2].Rows[0]["pin_valuator_id"].ToString());
            cmd.Parameters.AddWithValue("@pin_status", ds.Tables[2].Rows[0]["pin_status"].ToString());
            cmd.Parameters.AddWithValue("@pin_total_marks", ds.Tables[2].Rows[0]["pin_total_marks"].ToString());
            cmd.Parameters.AddWithValue("@pin_time_taken", ds.Tables[2].Rows[0]["pin_time_taken"].ToString());
            cmd.Parameters.AddWithValue("@pin_ip", ds.Tables[2].Rows[0]["pin_ip"].ToString());
            cmd.Parameters.AddWithValue("@pin_macid", ds.Tables[2].Rows[0]["pin_macid"].ToString());
            cmd.Parameters.AddWithValue("@pin_script_comment", ds.Tables[2].Rows[0]["pin_script_comment"].ToString());
            SqlParameter param = new SqlParameter("@pin_tt_namarks", SqlDbType.Structured);
            param.TypeName = "tt_namarks";
            param.Value = ds.Tables[0];
            cmd.Parameters.Add(param);
            SqlParameter OpParam = new SqlParameter("@OutputString", SqlDbType.VarChar, 100);
            OpParam.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(OpParam);
            SqlCon.Open();
            cmd.CommandTimeout = 5000;
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                SqlCon.Close();
            }
            cmd.Dispose();
            return OpParam.Value as string;
        }
        /// <summary>
        /// Same inputs, table layout and flow as InsertUpdateValuationDetails_NA, but the call goes
        /// to COMEMPT_EVAL_SP_INSERTUPDATEVALUATIONDETAILS_FNA.
        /// </summary>
        public String InsertUpdateValuationDetails_NALastCorrection(DataSet ds)
        {
            SqlCommand cmd = new SqlCommand("COMEMPT_EVAL_SP_INSERTUPDATEVALUATIONDETAILS_FNA", SqlCon);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@pin_total_marks_id", ds.Tables[2].Rows[0]["pin_total_marks_id"].ToString());
            cmd.Parameters.AddWithValue("@pin_valuator_id", ds.Tables[2].Rows[0]["pin_valuator_id"].ToString());
            cmd.Parameters.AddWithValue("@pin_status", ds.Tables[2].Rows[0]["pin_status"].ToString());
            cmd.Parameters.AddWithValue("@pin_total_marks", ds.Tables[2].Rows[0]["pin_total_marks"].ToString());
            cmd.Parameters.AddWithValue("@pin_time_taken", ds.Tables[2].Rows[0]["pin_time_taken"].ToString());
            cmd.Parameters.AddWithValue("@pin_ip", ds.Tables[2].Rows[0]["pin_ip"].ToString());
            cmd.Parameters.AddWithValue("@pin_macid", ds.Tables[2].Rows[0]["pin_macid"].ToString());
            cmd.Parameters.AddWithValue("@pin_script_comment", ds.Tables[2].Rows[0]["pin_script_comment"].ToString());
            SqlParameter param = new SqlParameter("@pin_tt_namarks", SqlDbType.Structured);
            param.TypeName = "tt_namarks";
            param.Value = ds.Tables[0];
            cmd.Parameters.Add(param);
            SqlParameter OpParam = new SqlParameter("@OutputString", SqlDbType.VarChar, 100);
            OpParam.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(OpParam);
            SqlCon.Open();
            cmd.CommandTimeout = 5000;
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                SqlCon.Close();
            }
            cmd.Dispose();
            return OpParam.Value as string;
        }

        /// <summary>
        /// Sends one script's total and Tables[0] as tt_question_marks to
        /// usp_evaluation_livemarks_park, named with a database..procedure three-part name so it
        /// runs in that database over this same connection. Every scalar, including the evaluation
        /// type from pin_val_type, comes from the first row of Tables[2]; Tables[1] is not read.
        /// </summary>
        public String MarksParkingLocal_InsertUpdateValuationDetails(DataSet ds,String ValType)
        {
            SqlCommand cmd = new SqlCommand("quasatix_w23_live_marks..usp_evaluation_livemarks_park", SqlCon);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@pin_SSu_Course", ds.Tables[2].Rows[0]["pin_programme"].ToString());
            cmd.Parameters.AddWithValue("@pin_SSu_Sem", ds.Tables[2].Rows[0]["pin_semester"].ToString());
            cmd.Parameters.AddWithValue("@pin_SSu_Subject_Code", ds.Tables[2].Rows[0]["pin_subject_code"].ToString());
            // pin_script_barcode is bound to @pin_SSu_USNO and pin_valuator_code to the evaluator
            // id, so this header row needs these column names rather than the pin_valuator_id used
            // by the other save methods.
            cmd.Parameters.AddWithValue("@pin_SSu_USNO", ds.Tables[2].Rows[0]["pin_script_barcode"].ToString());
            cmd.Parameters.AddWithValue("@pin_SSu_Evaluator_ID", ds.Tables[2].Rows[0]["pin_valuator_code"].ToString());
            cmd.Parameters.AddWithValue("@pin_SSu_Script_Total_Marks", ds.Tables[2].Rows[0]["pin_total_marks"].ToString());
            cmd.Parameters.AddWithValue("@pin_SSu_Eval_Type", ds.Tables[2].Rows[0]["pin_val_type"].ToString());
            SqlParameter param = new SqlParameter("@pin_tt_question_marks", SqlDbType.Structured);
            param.TypeName = "tt_question_marks";
            param.Value = ds.Tables[0];
            cmd.Parameters.Add(param);
            SqlParameter OpParam = new SqlParameter("@OutputString", SqlDbType.VarChar, 100);
            OpParam.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(OpParam);
            SqlCon.Open();
            cmd.CommandTimeout = 5000;
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                SqlCon.Close();
            }
            cmd.Dispose();
            return OpParam.Value as string;
        }

        /// <summary>
        /// Same parameters and table layout as InsertUpdateValuationDetails, sent to
        /// usp_InsertUpdateValuationDetails_RC_New; the one other difference is that Tables[0] goes
        /// as tt_question_marks_rc, so its columns must match that type instead.
        /// </summary>
        public String InsertUpdateValuationDetails_RC_New(DataSet ds)
        {
            SqlCommand cmd = new SqlCommand("usp_InsertUpdateValuationDetails_RC_New", SqlCon);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@pin_total_marks_id", ds.Tables[0].Rows[0]["total_marks_id"].ToString());
            cmd.Parameters.AddWithValue("@pin_valuator_id", ds.Tables[2].Rows[0]["pin_valuator_id"].ToString());
            cmd.Parameters.AddWithValue("@pin_status", ds.Tables[2].Rows[0]["pin_status"].ToString());
            cmd.Parameters.AddWithValue("@pin_total_marks", ds.Tables[2].Rows[0]["pin_total_marks"].ToString());
            cmd.Parameters.AddWithValue("@pin_time_taken", ds.Tables[2].Rows[0]["pin_time_taken"].ToString());
            cmd.Parameters.AddWithValue("@pin_ip", ds.Tables[2].Rows[0]["pin_ip"].ToString());
            cmd.Parameters.AddWithValue("@pin_macid", ds.Tables[2].Rows[0]["pin_macid"].ToString());
            cmd.Parameters.AddWithValue("@pin_script_comment", ds.Tables[2].Rows[0]["pin_script_comment"].ToString());
            cmd.Parameters.AddWithValue("@pin_marks_string", ds.Tables[2].Rows[0]["pin_marks_string"].ToString());
            SqlParameter param = new SqlParameter("@pin_tt_question_marks", SqlDbType.Structured);
            param.TypeName = "tt_question_marks_rc";
            param.Value = ds.Tables[0];
            cmd.Parameters.Add(param);
            param = new SqlParameter("@pin_tt_annotations", SqlDbType.Structured);
            param.TypeName = "tt_annotation";
            param.Value = ds.Tables[1];
            cmd.Parameters.Add(param);
            SqlParameter OpParam = new SqlParameter("@OutputString", SqlDbType.VarChar, 100);
            OpParam.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(OpParam);
            SqlCon.Open();
            cmd.CommandTimeout = 5000;
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                SqlCon.Close();
            }
            cmd.Dispose();

            return OpParam.Value as string;
        }

        /// <summary>
        /// Identical in inputs and table types to InsertUpdateValuationDetails; only the procedure
        /// called, usp_InsertUpdateValuationDetails_RC, differs.
        /// </summary>
        public String InsertUpdateValuationDetails_RC(DataSet ds)
        {
            SqlCommand cmd = new SqlCommand("usp_InsertUpdateValuationDetails_RC", SqlCon);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@pin_total_marks_id", ds.Tables[0].Rows[0]["total_marks_id"].ToString());
            cmd.Parameters.AddWithValue("@pin_valuator_id", ds.Tables[2].Rows[0]["pin_valuator_id"].ToString());
            cmd.Parameters.AddWithValue("@pin_status", ds.Tables[2].Rows[0]["pin_status"].ToString());
            cmd.Parameters.AddWithValue("@pin_total_marks", ds.Tables[2].Rows[0]["pin_total_marks"].ToString());
            cmd.Parameters.AddWithValue("@pin_time_taken", ds.Tables[2].Rows[0]["pin_time_taken"].ToString());
            cmd.Parameters.AddWithValue("@pin_ip", ds.Tables[2].Rows[0]["pin_ip"].ToString());
            cmd.Parameters.AddWithValue("@pin_macid", ds.Tables[2].Rows[0]["pin_macid"].ToString());
            cmd.Parameters.AddWithValue("@pin_script_comment", ds.Tables[2].Rows[0]["pin_script_comment"].ToString());
            cmd.Parameters.AddWithValue("@pin_marks_string", ds.Tables[2].Rows[0]["pin_marks_string"].ToString());
            SqlParameter param = new SqlParameter("@pin_tt_question_marks", SqlDbType.Structured);
            param.TypeName = "tt_question_marks";
            param.Value = ds.Tables[0];
            cmd.Parameters.Add(param);
            param = new SqlParameter("@pin_tt_annotations", SqlDbType.Structured);
            param.TypeName = "tt_annotation";
            param.Value = ds.Tables[1];
            cmd.Parameters.Add(param);
            SqlParameter OpParam = new SqlParameter("@OutputString", SqlDbType.VarChar, 100);
            OpParam.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(OpParam);
            SqlCon.Open();
            cmd.CommandTimeout = 5000;
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                SqlCon.Close();
            }
            cmd.Dispose();

            return OpParam.Value as string;
        }
        /// <summary>
        /// Disposes the connection and any adapter or command held in fields; the null-conditional
        /// calls skip fields never assigned, such as SqlAdaptTemp when no Get method ran. The
        /// instance is unusable afterward, because the disposed connection cannot be reopened.
        /// </summary>
        public void Dispose()
        {
            SqlCon?.Dispose();
            SqlAdapt?.Dispose();
            SqlAdaptTemp?.Dispose();
            cmd?.Dispose();
        }
    }

}
