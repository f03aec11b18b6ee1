-- Tables, table types and stored procedures of an exam-series database (and of the RENVILOR
-- database that MSSQL_Database_Legacy reaches). Batches are separated by GO.

CREATE TABLE tbl_valuator (
    user_id INT PRIMARY KEY,
    user_code NVARCHAR(50) NOT NULL,
    user_password NVARCHAR(200),
    Register_Status NVARCHAR(10),
    role_id INT,
    main_valuator_name NVARCHAR(200),
    mobile_no NVARCHAR(20),
    email NVARCHAR(200),
    user_status NVARCHAR(10),
    bank_ac_no NVARCHAR(50),
    bank_name NVARCHAR(200),
    bank_address NVARCHAR(500),
    ifsc_code NVARCHAR(20),
    pan NVARCHAR(20)
)
GO

CREATE TABLE tbl_login_session (
    session_id NVARCHAR(100) NOT NULL,
    user_code NVARCHAR(50) NOT NULL,
    is_active INT NOT NULL
)
GO

CREATE TABLE tbl_login_otp (
    user_code NVARCHAR(50) NOT NULL,
    otp NVARCHAR(10) NOT NULL,
    created_on DATETIME
)
GO

CREATE TABLE tbl_total_marks_info (
    total_marks_id INT NOT NULL,
    val_type NVARCHAR(20) NOT NULL,
    valuator_id INT,
    status NVARCHAR(10),
    total_marks NVARCHAR(10),
    time_taken NVARCHAR(20),
    ip NVARCHAR(50),
    macid NVARCHAR(50),
    script_comment NVARCHAR(500),
    marks_string NVARCHAR(MAX),
    recheck_status INT NOT NULL DEFAULT 0,
    valuated_on DATETIME
)
GO

CREATE TABLE tbl_question_marks (
    total_marks_id INT NOT NULL,
    val_type NVARCHAR(20) NOT NULL,
    question_id INT,
    marks NVARCHAR(10),
    marks_added NVARCHAR(10),
    comment NVARCHAR(500),
    created_by INT
)
GO

CREATE TABLE tbl_annotation (
    total_marks_id INT NOT NULL,
    val_type NVARCHAR(20) NOT NULL,
    pgno INT,
    annotation NVARCHAR(500),
    xposfrom NVARCHAR(20),
    yposfrom NVARCHAR(20),
    xposto NVARCHAR(20),
    yposto NVARCHAR(20),
    stepname NVARCHAR(200),
    stepmarks NVARCHAR(10),
    created_by INT
)
GO

CREATE TABLE tbl_live_marks_park (
    course NVARCHAR(50),
    semester NVARCHAR(10),
    subject_code NVARCHAR(50),
    usno NVARCHAR(50),
    evaluator_id NVARCHAR(50),
    script_total_marks NVARCHAR(10),
    eval_type NVARCHAR(20),
    question_id INT,
    marks NVARCHAR(10),
    parked_on DATETIME
)
GO

CREATE TABLE tbl_college_admin (
    admin_id INT IDENTITY(1,1) PRIMARY KEY,
    admin_type NVARCHAR(20) NOT NULL,
    admin_name NVARCHAR(200),
    mobile_no NVARCHAR(20),
    emailid NVARCHAR(200),
    college_id NVARCHAR(20),
    personal_mobile NVARCHAR(20),
    bank_user_name NVARCHAR(200),
    bank_ac_no NVARCHAR(50),
    ifsc_code NVARCHAR(20),
    bank_name NVARCHAR(200),
    branch_name NVARCHAR(200),
    user_code NVARCHAR(50)
)
GO

CREATE TABLE tbl_faculty_script_allocation (
    course NVARCHAR(50),
    user_id NVARCHAR(20) NOT NULL,
    subject_id NVARCHAR(20) NOT NULL,
    allocated_scripts INT NOT NULL DEFAULT 0,
    deallocated_scripts INT NOT NULL DEFAULT 0
)
GO

CREATE TABLE tbl_college_script_allocation (
    course NVARCHAR(50) NOT NULL,
    subject_id NVARCHAR(20) NOT NULL,
    college_allocation NVARCHAR(MAX)
)
GO

CREATE TABLE tbl_college_subject_allocation (
    subject_id NVARCHAR(20) NOT NULL,
    college_id NVARCHAR(20) NOT NULL,
    allocated_scripts INT NOT NULL DEFAULT 0,
    deallocated_scripts INT NOT NULL DEFAULT 0,
    updated_by NVARCHAR(50)
)
GO

CREATE TABLE tbl_valuator_face (
    user_code NVARCHAR(50) NOT NULL,
    face NVARCHAR(MAX),
    captured_on NVARCHAR(30)
)
GO

CREATE TYPE tt_question_marks AS TABLE (
    total_marks_id INT,
    question_id INT,
    marks NVARCHAR(10),
    marks_added NVARCHAR(10),
    comment NVARCHAR(500),
    created_by INT
)
GO

CREATE TYPE tt_question_marks_rc AS TABLE (
    total_marks_id INT,
    question_id INT,
    marks NVARCHAR(10),
    marks_added NVARCHAR(10),
    comment NVARCHAR(500),
    created_by INT
)
GO

CREATE TYPE tt_namarks AS TABLE (
    total_marks_id INT,
    question_id INT,
    marks NVARCHAR(10),
    marks_added NVARCHAR(10),
    comment NVARCHAR(500),
    created_by INT
)
GO

CREATE TYPE tt_annotation AS TABLE (
    total_marks_id INT,
    pgno INT,
    annotation NVARCHAR(500),
    xposfrom NVARCHAR(20),
    yposfrom NVARCHAR(20),
    xposto NVARCHAR(20),
    yposto NVARCHAR(20),
    stepname NVARCHAR(200),
    stepmarks NVARCHAR(10),
    created_by INT
)
GO

CREATE PROCEDURE usp_ValidateLoginSession
    @SessionId NVARCHAR(100),
    @UserCode NVARCHAR(50)
AS
BEGIN
    SELECT COUNT(*) FROM tbl_login_session
    WHERE session_id = @SessionId AND user_code = @UserCode AND is_active = 1;
END
GO

CREATE PROCEDURE usp_VerifyLoginOtp
    @UserId NVARCHAR(50),
    @Otp NVARCHAR(10)
AS
BEGIN
    SELECT 'Success' AS Status, 'OTP verified.' AS Message, v.user_id, v.role_id, v.user_code, v.mobile_no, v.main_valuator_name
    FROM tbl_valuator v INNER JOIN tbl_login_otp o ON o.user_code = v.user_code
    WHERE v.user_code = @UserId AND o.otp = @Otp;
END
GO

CREATE PROCEDURE usp_upd_recheck_script_status
    @pin_total_marks_info_id INT
AS
BEGIN
    UPDATE tbl_total_marks_info SET recheck_status = 1 WHERE total_marks_id = @pin_total_marks_info_id;
END
GO

CREATE PROCEDURE usp_InsUpd_college_principal_details
    @pin_admin_name NVARCHAR(200), @pin_mobile_no NVARCHAR(20), @pin_emalid NVARCHAR(200),
    @pin_college_id NVARCHAR(20), @pin_personal_mobile NVARCHAR(20), @pin_bank_user_name NVARCHAR(200),
    @pin_bank_ac_no NVARCHAR(50), @pin_ifsc_code NVARCHAR(20), @pin_bank_name NVARCHAR(200),
    @pin_branch_name NVARCHAR(200), @pin_user_code NVARCHAR(50), @pin_admin_id INT
AS
BEGIN
    UPDATE tbl_college_admin SET admin_name = @pin_admin_name, mobile_no = @pin_mobile_no, emailid = @pin_emalid,
        college_id = @pin_college_id, personal_mobile = @pin_personal_mobile, bank_user_name = @pin_bank_user_name,
        bank_ac_no = @pin_bank_ac_no, ifsc_code = @pin_ifsc_code, bank_name = @pin_bank_name,
        branch_name = @pin_branch_name, user_code = @pin_user_code
    WHERE admin_id = @pin_admin_id AND admin_type = 'Principal';
    INSERT INTO tbl_college_admin (admin_type, admin_name, mobile_no, emailid, college_id, personal_mobile,
        bank_user_name, bank_ac_no, ifsc_code, bank_name, branch_name, user_code)
    SELECT 'Principal', @pin_admin_name, @pin_mobile_no, @pin_emalid, @pin_college_id, @pin_personal_mobile,
        @pin_bank_user_name, @pin_bank_ac_no, @pin_ifsc_code, @pin_bank_name, @pin_branch_name, @pin_user_code
    WHERE NOT EXISTS (SELECT 1 FROM tbl_college_admin WHERE admin_id = @pin_admin_id AND admin_type = 'Principal');
END
GO

CREATE PROCEDURE usp_InsUpd_college_coordinator_details
    @pin_admin_name NVARCHAR(200), @pin_mobile_no NVARCHAR(20), @pin_emalid NVARCHAR(200),
    @pin_college_id NVARCHAR(20), @pin_personal_mobile NVARCHAR(20), @pin_bank_user_name NVARCHAR(200),
    @pin_bank_ac_no NVARCHAR(50), @pin_ifsc_code NVARCHAR(20), @pin_bank_name NVARCHAR(200),
    @pin_branch_name NVARCHAR(200), @pin_user_code NVARCHAR(50), @pin_admin_id INT
AS
BEGIN
    UPDATE tbl_college_admin SET admin_name = @pin_admin_name, mobile_no = @pin_mobile_no, emailid = @pin_emalid,
        college_id = @pin_college_id, personal_mobile = @pin_personal_mobile, bank_user_name = @pin_bank_user_name,
        bank_ac_no = @pin_bank_ac_no, ifsc_code = @pin_ifsc_code, bank_name = @pin_bank_name,
        branch_name = @pin_branch_name, user_code = @pin_user_code
    WHERE admin_id = @pin_admin_id AND admin_type = 'Coordinator';
    INSERT INTO tbl_college_admin (admin_type, admin_name, mobile_no, emailid, college_id, personal_mobile,
        bank_user_name, bank_ac_no, ifsc_code, bank_name, branch_name, user_code)
    SELECT 'Coordinator', @pin_admin_name, @pin_mobile_no, @pin_emalid, @pin_college_id, @pin_personal_mobile,
        @pin_bank_user_name, @pin_bank_ac_no, @pin_ifsc_code, @pin_bank_name, @pin_branch_name, @pin_user_code
    WHERE NOT EXISTS (SELECT 1 FROM tbl_college_admin WHERE admin_id = @pin_admin_id AND admin_type = 'Coordinator');
END
GO

CREATE PROCEDURE ups_UpdFcaultyDetails
    @pin_username NVARCHAR(50), @pin_ContactNo NVARCHAR(20), @pin_EmailId NVARCHAR(200), @pin_status NVARCHAR(10)
AS
BEGIN
    UPDATE tbl_valuator SET mobile_no = @pin_ContactNo, email = @pin_EmailId, user_status = @pin_status
    WHERE user_code = @pin_username;
END
GO

CREATE PROCEDURE usp_InsUpd_FacultySubWiseScriptAllocation
    @pin_course NVARCHAR(50), @pin_user_id NVARCHAR(20), @pin_subject_id NVARCHAR(20), @pin_ValSubAllStr NVARCHAR(20)
AS
BEGIN
    UPDATE tbl_faculty_script_allocation SET course = @pin_course, allocated_scripts = @pin_ValSubAllStr
    WHERE user_id = @pin_user_id AND subject_id = @pin_subject_id;
    INSERT INTO tbl_faculty_script_allocation (course, user_id, subject_id, allocated_scripts)
    SELECT @pin_course, @pin_user_id, @pin_subject_id, @pin_ValSubAllStr
    WHERE NOT EXISTS (SELECT 1 FROM tbl_faculty_script_allocation WHERE user_id = @pin_user_id AND subject_id = @pin_subject_id);
END
GO

CREATE PROCEDURE usp_updfacultysubjectdeallocation
    @pin_valuator_id NVARCHAR(20), @pin_subject_id NVARCHAR(20), @pin_dealloctcnt INT
AS
BEGIN
    UPDATE tbl_faculty_script_allocation
    SET allocated_scripts = allocated_scripts - @pin_dealloctcnt, deallocated_scripts = deallocated_scripts + @pin_dealloctcnt
    WHERE user_id = @pin_valuator_id AND subject_id = @pin_subject_id;
END
GO

CREATE PROCEDURE usp_InsUpdate_scriptAllocation
    @pin_course NVARCHAR(50), @pin_subject_id NVARCHAR(20), @pin_collge_alloctionStr NVARCHAR(MAX)
AS
BEGIN
    UPDATE tbl_college_script_allocation SET college_allocation = @pin_collge_alloctionStr
    WHERE course = @pin_course AND subject_id = @pin_subject_id;
    INSERT INTO tbl_college_script_allocation (course, subject_id, college_allocation)
    SELECT @pin_course, @pin_subject_id, @pin_collge_alloctionStr
    WHERE NOT EXISTS (SELECT 1 FROM tbl_college_script_allocation WHERE course = @pin_course AND subject_id = @pin_subject_id);
END
GO

CREATE PROCEDURE usp_upd_SectionWiseCollSubjctAllocation
    @pin_subject_id NVARCHAR(20), @pin_college_id NVARCHAR(20), @pin_DeAllocCollSub INT, @pin_userid NVARCHAR(50)
AS
BEGIN
    UPDATE tbl_college_subject_allocation
    SET allocated_scripts = allocated_scripts - @pin_DeAllocCollSub, deallocated_scripts = deallocated_scripts + @pin_DeAllocCollSub,
        updated_by = @pin_userid
    WHERE subject_id = @pin_subject_id AND college_id = @pin_college_id;
END
GO

CREATE PROCEDURE InsertIntoTblValuatorFace
    @user_code NVARCHAR(50), @face NVARCHAR(MAX), @date NVARCHAR(30)
AS
BEGIN
    INSERT INTO tbl_valuator_face (user_code, face, captured_on) VALUES (@user_code, @face, @date);
END
GO

CREATE PROCEDURE usp_GetEvaluationDashboard
    @pin_user_id INT, @pin_date NVARCHAR(10)
AS
BEGIN
    SELECT total_marks_id, val_type, status, total_marks, time_taken, valuated_on FROM tbl_total_marks_info
    WHERE valuator_id = @pin_user_id AND CAST(valuated_on AS DATE) = @pin_date;
END
GO

CREATE PROCEDURE COMEMPT_EVAL_SP_INSERTUPDATEVALUATIONDETAILS
    @pin_total_marks_id INT, @pin_valuator_id INT, @pin_status NVARCHAR(10), @pin_total_marks NVARCHAR(10),
    @pin_time_taken NVARCHAR(20), @pin_ip NVARCHAR(50), @pin_macid NVARCHAR(50), @pin_script_comment NVARCHAR(500),
    @pin_marks_string NVARCHAR(MAX), @pin_tt_question_marks tt_question_marks READONLY, @pin_tt_annotations tt_annotation READONLY, @OutputString VARCHAR(100) OUTPUT
AS
BEGIN
    UPDATE tbl_total_marks_info SET valuator_id = @pin_valuator_id, status = @pin_status, total_marks = @pin_total_marks,
        time_taken = @pin_time_taken, ip = @pin_ip, macid = @pin_macid, script_comment = @pin_script_comment, marks_string = @pin_marks_string,
        valuated_on = GETDATE()
    WHERE total_marks_id = @pin_total_marks_id AND val_type = 'Regular';
    INSERT INTO tbl_total_marks_info (total_marks_id, val_type, valuator_id, status, total_marks, time_taken, ip, macid,
        script_comment, marks_string, valuated_on)
    SELECT @pin_total_marks_id, 'Regular', @pin_valuator_id, @pin_status, @pin_total_marks, @pin_time_taken, @pin_ip,
        @pin_macid, @pin_script_comment, @pin_marks_string, GETDATE()
    WHERE NOT EXISTS (SELECT 1 FROM tbl_total_marks_info WHERE total_marks_id = @pin_total_marks_id AND val_type = 'Regular');
    DELETE FROM tbl_question_marks WHERE total_marks_id = @pin_total_marks_id AND val_type = 'Regular';
    INSERT INTO tbl_question_marks (total_marks_id, val_type, question_id, marks, marks_added, comment, created_by)
    SELECT @pin_total_marks_id, 'Regular', question_id, marks, marks_added, comment, created_by FROM @pin_tt_question_marks;
    DELETE FROM tbl_annotation WHERE total_marks_id = @pin_total_marks_id AND val_type = 'Regular';
    INSERT INTO tbl_annotation (total_marks_id, val_type, pgno, annotation, xposfrom, yposfrom, xposto, yposto, stepname,
        stepmarks, created_by)
    SELECT @pin_total_marks_id, 'Regular', pgno, annotation, xposfrom, yposfrom, xposto, yposto, stepname, stepmarks,
        created_by FROM @pin_tt_annotations;
    SET @OutputString = 'Success';
END
GO

CREATE PROCEDURE COMEMPT_EVAL_SP_INSERTUPDATEVALUATIONDETAILS_NA
    @pin_total_marks_id INT, @pin_valuator_id INT, @pin_status NVARCHAR(10), @pin_total_marks NVARCHAR(10),
    @pin_time_taken NVARCHAR(20), @pin_ip NVARCHAR(50), @pin_macid NVARCHAR(50), @pin_script_comment NVARCHAR(500),
    @pin_tt_namarks tt_namarks READONLY, @OutputString VARCHAR(100) OUTPUT
AS
BEGIN
    UPDATE tbl_total_marks_info SET valuator_id = @pin_valuator_id, status = @pin_status, total_marks = @pin_total_marks,
        time_taken = @pin_time_taken, ip = @pin_ip, macid = @pin_macid, script_comment = @pin_script_comment,
        valuated_on = GETDATE()
    WHERE total_marks_id = @pin_total_marks_id AND val_type = 'NA';
    INSERT INTO tbl_total_marks_info (total_marks_id, val_type, valuator_id, status, total_marks, time_taken, ip, macid,
        script_comment, valuated_on)
    SELECT @pin_total_marks_id, 'NA', @pin_valuator_id, @pin_status, @pin_total_marks, @pin_time_taken, @pin_ip,
        @pin_macid, @pin_script_comment, GETDATE()
    WHERE NOT EXISTS (SELECT 1 FROM tbl_total_marks_info WHERE total_marks_id = @pin_total_marks_id AND val_type = 'NA');
    DELETE FROM tbl_question_marks WHERE total_marks_id = @pin_total_marks_id AND val_type = 'NA';
    INSERT INTO tbl_question_marks (total_marks_id, val_type, question_id, marks, marks_added, comment, created_by)
    SELECT @pin_total_marks_id, 'NA', question_id, marks, marks_added, comment, created_by FROM @pin_tt_namarks;
    SET @OutputString = 'Success';
END
GO

CREATE PROCEDURE COMEMPT_EVAL_SP_INSERTUPDATEVALUATIONDETAILS_FNA
    @pin_total_marks_id INT, @pin_valuator_id INT, @pin_status NVARCHAR(10), @pin_total_marks NVARCHAR(10),
    @pin_time_taken NVARCHAR(20), @pin_ip NVARCHAR(50), @pin_macid NVARCHAR(50), @pin_script_comment NVARCHAR(500),
    @pin_tt_namarks tt_namarks READONLY, @OutputString VARCHAR(100) OUTPUT
AS
BEGIN
    UPDATE tbl_total_marks_info SET valuator_id = @pin_valuator_id, status = @pin_status, total_marks = @pin_total_marks,
        time_taken = @pin_time_taken, ip = @pin_ip, macid = @pin_macid, script_comment = @pin_script_comment,
        valuated_on = GETDATE()
    WHERE total_marks_id = @pin_total_marks_id AND val_type = 'FNA';
    INSERT INTO tbl_total_marks_info (total_marks_id, val_type, valuator_id, status, total_marks, time_taken, ip, macid,
        script_comment, valuated_on)
    SELECT @pin_total_marks_id, 'FNA', @pin_valuator_id, @pin_status, @pin_total_marks, @pin_time_taken, @pin_ip,
        @pin_macid, @pin_script_comment, GETDATE()
    WHERE NOT EXISTS (SELECT 1 FROM tbl_total_marks_info WHERE total_marks_id = @pin_total_marks_id AND val_type = 'FNA');
    DELETE FROM tbl_question_marks WHERE total_marks_id = @pin_total_marks_id AND val_type = 'FNA';
    INSERT INTO tbl_question_marks (total_marks_id, val_type, question_id, marks, marks_added, comment, created_by)
    SELECT @pin_total_marks_id, 'FNA', question_id, marks, marks_added, comment, created_by FROM @pin_tt_namarks;
    SET @OutputString = 'Success';
END
GO

CREATE PROCEDURE usp_InsertUpdateValuationDetails_RC_New
    @pin_total_marks_id INT, @pin_valuator_id INT, @pin_status NVARCHAR(10), @pin_total_marks NVARCHAR(10),
    @pin_time_taken NVARCHAR(20), @pin_ip NVARCHAR(50), @pin_macid NVARCHAR(50), @pin_script_comment NVARCHAR(500),
    @pin_marks_string NVARCHAR(MAX), @pin_tt_question_marks tt_question_marks_rc READONLY, @pin_tt_annotations tt_annotation READONLY, @OutputString VARCHAR(100) OUTPUT
AS
BEGIN
    UPDATE tbl_total_marks_info SET valuator_id = @pin_valuator_id, status = @pin_status, total_marks = @pin_total_marks,
        time_taken = @pin_time_taken, ip = @pin_ip, macid = @pin_macid, script_comment = @pin_script_comment, marks_string = @pin_marks_string,
        valuated_on = GETDATE()
    WHERE total_marks_id = @pin_total_marks_id AND val_type = 'RC';
    INSERT INTO tbl_total_marks_info (total_marks_id, val_type, valuator_id, status, total_marks, time_taken, ip, macid,
        script_comment, marks_string, valuated_on)
    SELECT @pin_total_marks_id, 'RC', @pin_valuator_id, @pin_status, @pin_total_marks, @pin_time_taken, @pin_ip,
        @pin_macid, @pin_script_comment, @pin_marks_string, GETDATE()
    WHERE NOT EXISTS (SELECT 1 FROM tbl_total_marks_info WHERE total_marks_id = @pin_total_marks_id AND val_type = 'RC');
    DELETE FROM tbl_question_marks WHERE total_marks_id = @pin_total_marks_id AND val_type = 'RC';
    INSERT INTO tbl_question_marks (total_marks_id, val_type, question_id, marks, marks_added, comment, created_by)
    SELECT @pin_total_marks_id, 'RC', question_id, marks, marks_added, comment, created_by FROM @pin_tt_question_marks;
    DELETE FROM tbl_annotation WHERE total_marks_id = @pin_total_marks_id AND val_type = 'RC';
    INSERT INTO tbl_annotation (total_marks_id, val_type, pgno, annotation, xposfrom, yposfrom, xposto, yposto, stepname,
        stepmarks, created_by)
    SELECT @pin_total_marks_id, 'RC', pgno, annotation, xposfrom, yposfrom, xposto, yposto, stepname, stepmarks,
        created_by FROM @pin_tt_annotations;
    SET @OutputString = 'Success';
END
GO

CREATE PROCEDURE usp_InsertUpdateValuationDetails_RC
    @pin_total_marks_id INT, @pin_valuator_id INT, @pin_status NVARCHAR(10), @pin_total_marks NVARCHAR(10),
    @pin_time_taken NVARCHAR(20), @pin_ip NVARCHAR(50), @pin_macid NVARCHAR(50), @pin_script_comment NVARCHAR(500),
    @pin_marks_string NVARCHAR(MAX), @pin_tt_question_marks tt_question_marks READONLY, @pin_tt_annotations tt_annotation READONLY, @OutputString VARCHAR(100) OUTPUT
AS
BEGIN
    UPDATE tbl_total_marks_info SET valuator_id = @pin_valuator_id, status = @pin_status, total_marks = @pin_total_marks,
        time_taken = @pin_time_taken, ip = @pin_ip, macid = @pin_macid, script_comment = @pin_script_comment, marks_string = @pin_marks_string,
        valuated_on = GETDATE()
    WHERE total_marks_id = @pin_total_marks_id AND val_type = 'RC';
    INSERT INTO tbl_total_marks_info (total_marks_id, val_type, valuator_id, status, total_marks, time_taken, ip, macid,
        script_comment, marks_string, valuated_on)
    SELECT @pin_total_marks_id, 'RC', @pin_valuator_id, @pin_status, @pin_total_marks, @pin_time_taken, @pin_ip,
        @pin_macid, @pin_script_comment, @pin_marks_string, GETDATE()
    WHERE NOT EXISTS (SELECT 1 FROM tbl_total_marks_info WHERE total_marks_id = @pin_total_marks_id AND val_type = 'RC');
    DELETE FROM tbl_question_marks WHERE total_marks_id = @pin_total_marks_id AND val_type = 'RC';
    INSERT INTO tbl_question_marks (total_marks_id, val_type, question_id, marks, marks_added, comment, created_by)
    SELECT @pin_total_marks_id, 'RC', question_id, marks, marks_added, comment, created_by FROM @pin_tt_question_marks;
    DELETE FROM tbl_annotation WHERE total_marks_id = @pin_total_marks_id AND val_type = 'RC';
    INSERT INTO tbl_annotation (total_marks_id, val_type, pgno, annotation, xposfrom, yposfrom, xposto, yposto, stepname,
        stepmarks, created_by)
    SELECT @pin_total_marks_id, 'RC', pgno, annotation, xposfrom, yposfrom, xposto, yposto, stepname, stepmarks,
        created_by FROM @pin_tt_annotations;
    SET @OutputString = 'Success';
END
GO

CREATE PROCEDURE usp_evaluation_livemarks_park
    @pin_SSu_Course NVARCHAR(50), @pin_SSu_Sem NVARCHAR(10), @pin_SSu_Subject_Code NVARCHAR(50),
    @pin_SSu_USNO NVARCHAR(50), @pin_SSu_Evaluator_ID NVARCHAR(50), @pin_SSu_Script_Total_Marks NVARCHAR(10),
    @pin_SSu_Eval_Type NVARCHAR(20), @pin_tt_question_marks tt_question_marks READONLY, @OutputString VARCHAR(100) OUTPUT
AS
BEGIN
    DELETE FROM tbl_live_marks_park
    WHERE usno = @pin_SSu_USNO AND subject_code = @pin_SSu_Subject_Code AND evaluator_id = @pin_SSu_Evaluator_ID;
    INSERT INTO tbl_live_marks_park (course, semester, subject_code, usno, evaluator_id, script_total_marks, eval_type,
        question_id, marks, parked_on)
    SELECT @pin_SSu_Course, @pin_SSu_Sem, @pin_SSu_Subject_Code, @pin_SSu_USNO, @pin_SSu_Evaluator_ID,
        @pin_SSu_Script_Total_Marks, @pin_SSu_Eval_Type, question_id, marks, GETDATE() FROM @pin_tt_question_marks;
    SET @OutputString = 'Success';
END
GO
