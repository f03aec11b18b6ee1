/*
 * Drives the back end's MSSQL_Database_Legacy against the SQL Server that StandIns speaks over
 * TDS. The tests cover plain queries and batches, valuation saves from a DataSet of three tables,
 * and stored-procedure calls that insert, update or lower counts. They also cover row-count
 * results, failing calls that must write nothing, and large results. All tests share the fixture's
 * databases, so each one uses its own ids, codes and subjects (501, 701, C11, S71 and so on) to
 * stay out of the others' rows.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.DependencyInjection;
using TalriNex.Application.DTOs;
using TalriNex.Domain.Entities;

namespace TalriNex.Tests
{
    [Collection(BackEndCollection.Name)]
    public class LegacyDatabaseTests
    {
        private readonly BackEndFixture _backEnd;

        public LegacyDatabaseTests(BackEndFixture backEnd)
        {
            _backEnd = backEnd;
        }

        /// <summary>
        /// Resolved from the root container rather than a Request scope, so these tests set no
        /// exam-series header.
        /// </summary>
        private MSSQL_Database_Legacy Legacy() => _backEnd.Factory.Services.GetRequiredService<MSSQL_Database_Legacy>();

        /// <summary>
        /// Returns the first column of the first row as object, so expected values must have the
        /// column's CLR type exactly: counts below are compared as long and text as string.
        /// </summary>
        private object Scalar(string query) => Legacy().GetDataTable(query).Rows[0][0];

        [Fact]
        public void Queries_ReturnTheirResultSets()
        {
            var legacy = Legacy();
            Assert.Throws<SqlException>(() => legacy.ExecuteQuery("INSERT INTO tbl_no_such_table VALUES (1)"));
            legacy.ExecuteQuery("INSERT INTO tbl_valuator (user_id, user_code, main_valuator_name) VALUES (501, 'V501', 'A. Rao')");
            // One batch gives two result sets: GetDataSet returns both, GetDataTable is expected
            // to give the first, and GetDataTable_New the second.
            const string twoQueries = "SELECT user_code FROM tbl_valuator WHERE user_id = 501; SELECT main_valuator_name FROM tbl_valuator WHERE user_id = 501";

            Assert.Equal(2, legacy.GetDataSet(twoQueries).Tables.Count);
            Assert.Equal("V501", legacy.GetDataTable(twoQueries).Rows[0][0]);
            Assert.Equal("A. Rao", legacy.GetDataTable_New(twoQueries).Rows[0][0]);
            // A single query that mixes TOP, ISNULL, a dbo. prefix, an N'' literal and LEN.
            Assert.Equal("V501", legacy.GetDataTable("SELECT TOP 1 ISNULL(user_code, '-') FROM dbo.tbl_valuator WHERE main_valuator_name = N'A. Rao' AND LEN(user_code) = 4").Rows[0][0]);
            Assert.Equal("no rows", legacy.ErrorTable("no rows").Rows[0]["ErrorDetail"]);
            Assert.Equal("saved", legacy.SuccessTable("saved").Rows[0]["SuccessDetail"]);
        }

        [Fact]
        public void ValuationSaves_StoreTheHeaderMarksAndAnnotations()
        {
            var legacy = Legacy();
            var valuation = new DataSet();
            // The three tables go in this order: question marks, annotations, then the total-marks
            // header that Tables[2] names below; the columns take the DTO property names.
            valuation.Tables.Add(TableOf(
                new QuestionMarkDto { total_marks_id = 701, question_id = 1, marks = "4", marks_added = "4", created_by = 77 },
                new QuestionMarkDto { total_marks_id = 701, question_id = 2, marks = "2.5", marks_added = "6.5", created_by = 77 }));
            valuation.Tables.Add(TableOf(new AnnotationDto { total_marks_id = 701, pgno = 3, annotation = "tick", stepmarks = "1", created_by = 77 }));
            valuation.Tables.Add(TableOf(new TotalMarksDto { pin_total_marks_id = "701", pin_valuator_id = "77", pin_status = "1", pin_total_marks = "6.5", pin_script_barcode = "B701", pin_subject_code = "PHY1", pin_valuator_code = "V077" }));

            // A non-numeric header id makes the save throw SqlException; the value is restored
            // before the saves that must succeed.
            valuation.Tables[2].Rows[0]["pin_total_marks_id"] = "x";
            Assert.Throws<SqlException>(() => legacy.InsertUpdateValuationDetails_NA(valuation));
            valuation.Tables[2].Rows[0]["pin_total_marks_id"] = "701";
            Assert.Equal("Success", legacy.InsertUpdateValuationDetails(valuation));
            Assert.Equal("Success", legacy.InsertUpdateValuationDetails_NA(valuation));
            Assert.Equal("Success", legacy.InsertUpdateValuationDetails_NALastCorrection(valuation));
            Assert.Equal("Success", legacy.InsertUpdateValuationDetails_RC_New(valuation));
            Assert.Equal("Success", legacy.InsertUpdateValuationDetails_RC(valuation));
            Assert.Equal("Success", legacy.MarksParkingLocal_InsertUpdateValuationDetails(valuation, "Regular"));

            // Each val_type group holds exactly the two marks, 4 + 2.5 = 6.5, and string.Join
            // renders a row such as "NA 2 6.5".
            var marks = legacy.GetDataTable("SELECT val_type, COUNT(*), SUM(marks) FROM tbl_question_marks WHERE total_marks_id = 701 GROUP BY val_type ORDER BY val_type");
            Assert.Equal(new[] { "FNA 2 6.5", "NA 2 6.5", "RC 2 6.5", "Regular 2 6.5" }, marks.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)));
            Assert.Equal("6.5", Scalar("SELECT total_marks FROM tbl_total_marks_info WHERE total_marks_id = 701 AND val_type = 'Regular'"));
            // One annotation row and one header in the input give two rows in each of these tables
            // after all the saves.
            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM tbl_annotation WHERE total_marks_id = 701 AND pgno = 3"));
            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM tbl_live_marks_park WHERE usno = 'B701' AND evaluator_id = 'V077'"));
        }

        /// <summary>
        /// Columns follow T's public properties by name and type, and each row takes their values
        /// in the same order. DataColumn rejects Nullable&lt;T&gt; types, so only DTOs without
        /// nullable value-type properties fit.
        /// </summary>
        private static DataTable TableOf<T>(params T[] rows)
        {
            var table = new DataTable();
            var properties = typeof(T).GetProperties();
            foreach (var property in properties)
                table.Columns.Add(property.Name, property.PropertyType);
            foreach (var row in rows)
                table.Rows.Add(properties.Select(p => p.GetValue(row)).ToArray());
            return table;
        }

        [Fact]
        public void RePublishQc_MarksTheScriptForRecheck()
        {
            var legacy = Legacy();
            legacy.ExecuteQuery("INSERT INTO tbl_total_marks_info (total_marks_id, val_type) VALUES (801, 'Regular')");

            // The call returns an empty table on success and sets recheck_status to 1 for that
            // script.
            Assert.Empty(legacy.RePublihQC("801").Rows);
            Assert.Equal(1L, Scalar("SELECT recheck_status FROM tbl_total_marks_info WHERE total_marks_id = 801"));
        }

        [Fact]
        public void CollegeAdministrators_AreInsertedThenUpdated()
        {
            var legacy = Legacy();

            // An id of 0 inserts; passing the existing admin_id makes the same call update that
            // row, here changing the name.
            legacy.InsertPrincipalMaster("P. Nair", "9000000011", "principal@college.example", "C11", "P. Nair", "1100", "IFSC0001", "Bank", "Main", "U11", 0);
            legacy.InsertCoordinatorMaster("K. Das", "9000000012", "coordinator@college.example", "C11", "K. Das", "1200", "IFSC0001", "Bank", "Main", "U12", 0);
            var principalId = Convert.ToInt32(Scalar("SELECT admin_id FROM tbl_college_admin WHERE college_id = 'C11' AND admin_type = 'Principal'"));
            legacy.InsertPrincipalMaster("P. Nair-Menon", "9000000011", "principal@college.example", "C11", "P. Nair", "1100", "IFSC0001", "Bank", "Main", "U11", principalId);

            var admins = legacy.GetDataTable("SELECT admin_type, admin_name, emailid FROM tbl_college_admin WHERE college_id = 'C11' ORDER BY admin_type");
            Assert.Equal(
                new[] { "Coordinator K. Das coordinator@college.example", "Principal P. Nair-Menon principal@college.example" },
                admins.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)));
        }

        [Fact]
        public void FacultyAllocation_IsStoredAndLoweredByDeallocation()
        {
            var legacy = Legacy();
            legacy.ExecuteQuery("INSERT INTO tbl_valuator (user_id, user_code) VALUES (601, 'V601')");

            Assert.Empty(legacy.UpdateFacultyDetails("V601", "9000000601", "v601@college.example", "1").Rows);
            Assert.Empty(legacy.Insert_FacultySubWiseScriptAllocation("BSc", "601", "S61", "25").Rows);
            Assert.Empty(legacy.UpdateFacultyDeAllocatedCount_College("601", "S61", "5").Rows);

            Assert.Equal("9000000601 v601@college.example", string.Join(" ", legacy.GetDataTable("SELECT mobile_no, email FROM tbl_valuator WHERE user_id = 601").Rows[0].ItemArray));
            // An allocation of 25, less a deallocation of 5, leaves 20 allocated, with 5 recorded
            // as deallocated.
            Assert.Equal("20 5", string.Join(" ", legacy.GetDataTable("SELECT allocated_scripts, deallocated_scripts FROM tbl_faculty_script_allocation WHERE user_id = '601'").Rows[0].ItemArray));
        }

        [Fact]
        public void CollegeAllocation_IsStoredAndLoweredByDeallocation()
        {
            var legacy = Legacy();
            legacy.ExecuteQuery("INSERT INTO tbl_college_subject_allocation (subject_id, college_id, allocated_scripts) VALUES ('S71', 'C71', 10)");

            Assert.Empty(legacy.Sectionwise_InsertscriptAllocation("BSc", "S71", "C71~10").Rows);
            Assert.Empty(legacy.UpdateCollegeDeAllocatedCount("S71", "C71", "4", "admin").Rows);

            Assert.Equal("C71~10", Scalar("SELECT college_allocation FROM tbl_college_script_allocation WHERE subject_id = 'S71'"));
            // 10 allocated less 4 deallocated leaves 6, and the updater is recorded; the
            // allocation string is stored as it was passed.
            Assert.Equal("6 4 admin", string.Join(" ", legacy.GetDataTable("SELECT allocated_scripts, deallocated_scripts, updated_by FROM tbl_college_subject_allocation WHERE subject_id = 'S71'").Rows[0].ItemArray));
        }

        [Fact]
        public void ValuatorUpdates_ReturnTheRowsAffected()
        {
            var legacy = Legacy();
            legacy.ExecuteQuery("INSERT INTO tbl_valuator (user_id, user_code) VALUES (502, 'V502')");

            // These calls return the affected row count as text: "1" when user_id and user_code
            // match one row, and "0" when the code doesn't.
            Assert.Equal("1", legacy.UpdateBankDetails("1234567890", "State Bank", "Main Road", "SBIN0000001", "ABCDE1234F", "502", "V502"));
            Assert.Equal("0", legacy.UpdateBankDetails("1234567890", "State Bank", "Main Road", "SBIN0000001", "ABCDE1234F", "502", "V999"));
            Assert.Equal("1", legacy.onUpdatePassword("encrypted-password", "502", "V502"));
            Assert.Equal("1", legacy.InsertIntoTblValuatorFace("V502", "base64-face", "2026-12-11"));

            // onUpdatePassword is expected to set Register_Status to 1 as well as the password.
            Assert.Equal("SBIN0000001 encrypted-password 1", string.Join(" ", legacy.GetDataTable("SELECT ifsc_code, user_password, Register_Status FROM tbl_valuator WHERE user_id = 502").Rows[0].ItemArray));
            Assert.Equal("base64-face", Scalar("SELECT face FROM tbl_valuator_face WHERE user_code = 'V502'"));
        }

        [Fact]
        public void ProcedureCalls_FailAndWriteNothing_OnANonNumberForAnIntOrANullParameter()
        {
            var legacy = Legacy();
            legacy.ExecuteQuery("INSERT INTO tbl_total_marks_info (total_marks_id, val_type) VALUES (802, 'Regular')");
            legacy.ExecuteQuery("INSERT INTO tbl_college_subject_allocation (subject_id, college_id, allocated_scripts) VALUES ('S72', 'C72', 10)");

            // A non-number for an int parameter, or a null argument, gives a one-row table whose
            // result column reads "Failed", rather than an exception.
            Assert.Equal("Failed", legacy.RePublihQC("abc").Rows[0]["result"]);
            Assert.Equal("Failed", legacy.UpdateCollegeDeAllocatedCount("S72", "C72", "four", "admin").Rows[0]["result"]);
            Assert.Equal("Failed", legacy.InsertPrincipalMaster("Q. Null", "9000000013", "q@college.example", null!, "Q. Null", "1300", "IFSC0001", "Bank", "Main", "U13", 0).Rows[0]["result"]);

            // All three figures are 0: SUM finds no recheck, COUNT(updated_by) skips the NULL left
            // by the failed update, and no admin row was inserted.
            Assert.Equal("0 0 0", string.Join(" ", legacy.GetDataTable(
                "SELECT SUM(recheck_status), (SELECT COUNT(updated_by) FROM tbl_college_subject_allocation WHERE subject_id = 'S72'), " +
                "(SELECT COUNT(*) FROM tbl_college_admin WHERE admin_name = 'Q. Null') FROM tbl_total_marks_info WHERE total_marks_id = 802").Rows[0].ItemArray));
            // A valid call on the same row still succeeds after the failed one.
            Assert.Empty(legacy.RePublihQC("802").Rows);
        }

        [Fact]
        public async Task LongTextAndManyRows_ComeBackWhole()
        {
            var legacy = Legacy();
            // The face text is 12 characters repeated 1000 times, 12,000 characters in all. The
            // row lengths i * 37 % 1500 start at 37 for R001 and stay below 1500. They are never
            // 0, since 37 and 1500 share no factor and i stays below 1500.
            var face = string.Concat(Enumerable.Repeat("iVBORw0KGgo=", 1000));
            var rows = Enumerable.Range(1, 300).Select(i => ($"R{i:000}", new string('x', i * 37 % 1500))).ToList();
            Assert.Equal("1", legacy.InsertIntoTblValuatorFace("V503", face, "2026-12-11"));
            // All 300 rows go in one INSERT, under SQL Server's limit of 1000 rows per VALUES
            // list; the values hold only letters and digits, so no quotes need escaping.
            legacy.ExecuteQuery("INSERT INTO tbl_valuator_face (user_code, face) VALUES " + string.Join(", ", rows.Select(r => $"('{r.Item1}', '{r.Item2}')")));

            // A result that SqlClient can't read hangs until the legacy command timeout (5000 s): stop well before it.
            var (storedFace, storedRows) = await Task.Run(() => (
                Scalar("SELECT face FROM tbl_valuator_face WHERE user_code = 'V503'"),
                legacy.GetDataTable("SELECT user_code, face FROM tbl_valuator_face WHERE user_code LIKE 'R%' ORDER BY user_code"))).WaitAsync(TimeSpan.FromSeconds(30));

            // Reaching this line means both reads finished within 30 s; on a timeout WaitAsync
            // throws TimeoutException, while the query keeps running in the background.
            Assert.Equal(face, storedFace);
            // The zero-padded codes make ORDER BY match insertion order: "R010" sorts after
            // "R009", whereas "R10" would sort before "R9".
            Assert.Equal(rows, storedRows.Rows.Cast<DataRow>().Select(r => ((string)r[0], (string)r[1])));
        }

        [Fact]
        public void EvaluationDashboard_ReturnsTheValuationsOfTheDay()
        {
            var legacy = Legacy();
            legacy.ExecuteQuery(
                "INSERT INTO tbl_total_marks_info (total_marks_id, val_type, valuator_id, valuated_on) VALUES " +
                "(901, 'Regular', 90, GETDATE()), (902, 'Regular', 90, '2020-01-01 10:00:00'), (903, 'Regular', 91, GETDATE())");

            // Today's date is sent as yyyy-MM-dd; of the three rows, 902 falls on another day and
            // 903 belongs to valuator 91, which leaves 901.
            var dashboard = legacy.EvaluationDadhboardDatewise("90", DateTime.Now.ToString("yyyy-MM-dd"));

            Assert.Equal(901L, Assert.Single(dashboard.Rows.Cast<DataRow>())["total_marks_id"]);
        }
    }
}
