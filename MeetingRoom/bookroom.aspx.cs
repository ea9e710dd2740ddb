/*
 * Shows a weekly booking grid for one meeting room, lets a signed-in user book free half-hour
 * slots and cancel bookings, and exports a date range as an HTML table that is sent as an Excel
 * file. BindDataList builds an in-memory table with one row per time slot and one column per
 * weekday. It fills each cell from the Meeting table as an 'œ'-joined text and binds the table to
 * rprMeeting. rprMeeting_ItemDataBound then turns each cell into a merged booking cell, a cancel
 * icon or a selection checkbox. The checkbox ids posted back in hidTimeSpans drive
 * btnConfirm_Click, which checks them for clashes and inserts one row per run of consecutive
 * slots, while a serial posted in hidDelData drives DeleteData. State shared across requests lives
 * in Session (UserID, Admin_flag), ViewState and the hidden fields, above all hidStartDate, the
 * Monday of the week on screen.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text;
using System.Collections;

/// <summary>
/// Most postback handlers end by calling BindDataList, because the grid table is rebuilt from the
/// database on each request rather than kept in ViewState.
/// </summary>
public class BookRoom : System.Web.UI.Page
{
    protected HtmlHead Head1;
    protected ImageButton imgPerWeek;
    protected ImageButton imgNextWeek;
    protected Repeater rprMeeting;
    /// <summary>
    /// Holds the Monday of the week on screen as a short date string; BindDataList writes it, and
    /// rprMeeting_ItemDataBound and the two week buttons read it back with DateTime.Parse.
    /// </summary>
    protected HiddenField hidStartDate;
    /// <summary>
    /// Carries the slot selection posted by the client; btnConfirm_Click parses it and empties it
    /// again once it is done.
    /// </summary>
    protected HiddenField hidTimeSpans;
    /// <summary>
    /// Carries the serial of a booking to cancel, read by hidDelData_ValueChanged.
    /// </summary>
    protected HiddenField hidDelData;
    protected Label Label12;
    protected Label Label4;
    protected Label div_tb_ydr;
    protected Label Label1;
    protected Label div_tb_sy;
    protected Label Label2;
    protected Label div_tb_rs;
    protected Label Label3;
    protected Label div_tb_sb;
    protected Label Label13;
    /// <summary>
    /// Room used by the export; BindDataList sets it to the value of ddlSelectRoom on every rebind,
    /// but the user can still change it before exporting.
    /// </summary>
    protected DropDownList DDLExcelRoom;
    /// <summary>
    /// Start of the export range; HtmlToExcel reads it and tb_End_date as dates, both ends
    /// included.
    /// </summary>
    protected TextBox tb_Star_date;
    protected TextBox tb_End_date;
    protected Button div_btn_excel;
    /// <summary>
    /// Its selected value is used as Meeting.RoomId by the grid query, the clash check and the
    /// insert.
    /// </summary>
    protected DropDownList ddlSelectRoom;
    /// <summary>
    /// The selected day only picks which week is shown; BindDataList moves back to that week's
    /// Monday.
    /// </summary>
    protected Calendar calData;
    protected Label lbl_MeetingMemo;
    protected TextBox txt_MeetingMemo;
    protected Label lbl_rs;
    /// <summary>
    /// Attendant count, stored as typed except that single quotes are doubled for the SQL text.
    /// </summary>
    protected TextBox txt_rs;
    protected Label lbl_sb;
    /// <summary>
    /// ckb_ty, ckb_sx and ckb_qt become the 1, 2 and 3 positions of the Device text written by
    /// InsertData.
    /// </summary>
    protected CheckBox ckb_ty;
    protected CheckBox ckb_sx;
    protected CheckBox ckb_qt;
    /// <summary>
    /// Free text that InsertData stores in the Ather column.
    /// </summary>
    protected TextBox txt_qt;
    protected Button btnConfirm;
    protected HtmlForm form1;

    #region 初始化方法
    /// <summary>
    /// A new page instance is created for each request, so this table starts empty every time.
    /// BindDataList adds its columns, so it may run only once per request: a DataTable throws if a
    /// column name is added twice.
    /// </summary>
    private DataTable dtMeet = new DataTable();

    /// <summary>
    /// 获取页面属性
    /// </summary>
    public ArrayList StrSelectTime
    {
        get
        {
            // ViewState keeps the list across postbacks; it reads as null until InitControls
            // stores an empty list on the first load.
            return (ArrayList)ViewState["StrSelectTime"];
        }
        set
        {
            ViewState["StrSelectTime"] = value;
        }
    }

    /// <summary>
    /// 判断登陆账户是否是管理员
    /// </summary>
    public bool BoolIsManager
    {
        get
        {
            bool result = false;
            // Needs Session["Admin_flag"] to be present, because ToString is called on it
            // directly; only the exact text "1" counts as a manager.
            if (Session["Admin_flag"].ToString() == "1")
            {
                result = true;
            }
            return result;
        }
    }

    /// <summary>
    /// 获取当前登陆账户的ID
    /// </summary>
    public string StrSessionUserID
    {
        get
        {
            // Gives an empty string instead of null when no one is signed in, so callers can use
            // Equals on the result without a null check.
            if (Session["UserID"] != null)
            {
                return Session["UserID"].ToString();
            }
            else
            {
                return "";
            }
        }
    }

    /// <summary>
    /// 页面加载初始化信息
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Anyone without a UserID in Session is sent to Default.aspx. The script sets
        // parent.location, so when this page sits in a frame the whole parent window navigates.
        if (Session["UserID"]==null)
        {
            Page.RegisterStartupScript("BookRoom", "<script language='javascript'> parent.location.href ='Default.aspx';</script>");
            return;
        }
        else
        {
            // On postbacks the grid is not built here; each event handler calls BindDataList
            // itself after it changes the room, the date or the data.
            if (!Page.IsPostBack)
            {
                // InitControls must run first: it fills ddlSelectRoom, whose value BindDataList
                // uses as the room, and it sets the calendar day whose week is shown.
                InitControls();
                BindDataList();
            }
        }
    }

    /// <summary>
    /// 初始化控件信息
    /// </summary>
    private void InitControls()
    {
        //清空日历选择
        ArrayList arrList = new ArrayList();
        StrSelectTime = arrList;

        //会议室
        ddlQueryName();
        // ddlQueryName only assigns DataSource; the lists are filled by this DataBind and by the
        // one on DDLExcelRoom below.
        ddlSelectRoom.DataBind();

        // 默认选择当前的日期
        calData.SelectedDate = System.DateTime.Now;

        //格式化日历选择控件样式
        calData.TodayDayStyle.ForeColor = System.Drawing.Color.Red;
        calData.TodayDayStyle.BackColor = System.Drawing.Color.FromName("#009999");
        calData.TodayDayStyle.Font.Bold = true;

        DDLExcelRoom.DataBind();
        btnConfirm.ToolTip = "预订会议";

    }

    /// <summary>
    /// 获取会议室列表
    /// </summary>
    private void ddlQueryName()
    {
        //检索信息语句
        StringBuilder strSql = new StringBuilder();
        // The selected value of each dropdown is later placed into the Meeting queries as RoomId.
        strSql.Append("SELECT [RoomId], [RoomName] FROM [Room] ORDER BY [RoomId]");
        DataTable dtInfo = SqlHelper.SelectDataTable(strSql.ToString());
        ddlSelectRoom.DataSource = dtInfo;
        // Both lists share one DataTable, so the export list offers the same rooms as the booking
        // list.
        DDLExcelRoom.DataSource = dtInfo;
    }

    #endregion

    #region 控件事件

    /// <summary>
    /// 切换会议室选择
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ddlSelectRoom_SelectedIndexChanged(object sender, EventArgs e)
    {
        //格式化日历选择控件样式
        calData.TodayDayStyle.ForeColor = System.Drawing.Color.Red;
        calData.TodayDayStyle.BackColor = System.Drawing.Color.FromName("#009999");
        calData.TodayDayStyle.Font.Bold = true;

        // 数据绑定
        BindDataList();
    }

    /// <summary>
    /// 日期选择切换战术日期改变
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void calData_SelectionChanged(object sender, EventArgs e)
    {
        //格式化日历选择控件样式
        calData.TodayDayStyle.BackColor = System.Drawing.Color.White;
        // Changing the selected day switches today's cell from the red style to BlueViolet on
        // white, then rebuilds the grid for the week that contains the new day.
        calData.TodayDayStyle.ForeColor = System.Drawing.Color.BlueViolet;

        // 数据绑定
        BindDataList();


    }

    #region 预订会议

    #region 查询展示

    /// <summary>
    /// 数据绑定会议室信息
    /// </summary>
    private void BindDataList()
    {
        //刷新成Excel数据库时相应的Excel会议室
        DDLExcelRoom.Text = ddlSelectRoom.SelectedValue;

        //创建DataTable
        dtMeet.Columns.Add("TimesliceID", typeof(int));
        // Column 0 holds the slot ID and column 1 its label; columns 2 to 8 hold Monday to Sunday,
        // which is why the day loops below run i from 2 to 8.
        dtMeet.Columns.Add("TimesliceName", typeof(string));
        dtMeet.Columns.Add("Monday", typeof(string));
        dtMeet.Columns.Add("Tuesday", typeof(string));
        dtMeet.Columns.Add("Wednesday", typeof(string));
        dtMeet.Columns.Add("Thursday", typeof(string));
        dtMeet.Columns.Add("Friday", typeof(string));
        dtMeet.Columns.Add("Saturday", typeof(string));
        dtMeet.Columns.Add("Sunday", typeof(string));

        //DataTable时间列
        string[] strTimes = SqlHelper.GetTimeslice();
        DataRow meeting;
        bool haveAfternoon = false;
        // Rows take their ID from i + 1, so the IDs run from 16 to strTimes.Length - 13. IDs 24
        // and 25 get no row of their own; they only set haveAfternoon, so the next kept slot is
        // preceded by a 下午 divider row with ID -2. The loop adds no rows unless strTimes.Length is
        // above 28, and GetDataByDate needs row 0 to exist.
        for (int i = 15; i < strTimes.Length - 13; i++)
        {
            // The first pass adds the 上午 row with ID -1. It becomes row 0, which GetDataByDate
            // fills with the week's dates and rprMeeting_ItemDataBound renders as the date header.
            if (i == 15)
            {
                meeting = dtMeet.NewRow();
                meeting["TimesliceID"] = -1;
                meeting["TimesliceName"] = "上午";
                dtMeet.Rows.Add(meeting);
            }

            // Example: at i = 23 and i = 24 the IDs 24 and 25 are skipped; at i = 25 the divider
            // row is added, followed by the row for ID 26.
            if (i + 1 == 24 || i + 1 == 25)
            {
                haveAfternoon = true;
            }
            else
            {

                if (haveAfternoon)
                {
                    meeting = dtMeet.NewRow();
                    meeting["TimesliceID"] = -2;
                    meeting["TimesliceName"] = "下午";
                    dtMeet.Rows.Add(meeting);
                    haveAfternoon = false;
                }

                meeting = dtMeet.NewRow();
                meeting["TimesliceID"] = i + 1;
                meeting["TimesliceName"] = strTimes[i + 1];
                dtMeet.Rows.Add(meeting);
            }
        }
        dtMeet.AcceptChanges();

        //获取星期一日期字符串
        DateTime startDate = GetStartDateByDate(calData.SelectedDate);
        // hidStartDate must be set before rprMeeting.DataBind below, because
        // rprMeeting_ItemDataBound parses it to work out the date of every cell.
        hidStartDate.Value = startDate.ToShortDateString();
        GetDataByDate(startDate.ToShortDateString());

        //查询当前选择时间所在周预定情况
        int i1 = 1;
        // i walks the day columns 2 to 8. Row 0 of each column holds that day's date text, which
        // becomes the query date for that day's bookings.
        for (int i = 2; i <= 8; i++)
        {
            //获取每日预定
            DataTable dtEMeet = GetEverydayMeeting("", dtMeet.Rows[0][i].ToString());
            if (dtEMeet.Rows.Count > 0)
            {
                //将每日预定逐条添加到DataTable
                foreach (DataRow dr in dtEMeet.Rows)
                {
                    // Bookings whose TimeSpan is empty do not appear in the grid.
                    if (!string.IsNullOrEmpty(dr["TimeSpan"].ToString()))
                    {
                        //以预定表中的时间列分割数据
                        string[] timespan = dr["TimeSpan"].ToString().Split(',');
                        // TimeSpan holds comma-separated slot IDs as InsertData writes them, such
                        // as 16,17,18. Every listed slot row gets the booking text ending in œ0,
                        // and then the first slot's row is overwritten with the same text ending
                        // in i1, the row span. For 16,17,18, i1 goes 1, 2, 3, so slot 16 gets a
                        // span of 3 and slots 17 and 18 get 0; rprMeeting_ItemDataBound hides the
                        // 0 cells under the merged one.
                        for (int j = 0; j < timespan.Length; j++)
                        {
                            if (!string.IsNullOrEmpty(timespan[j]))
                            {
                                /*
                                 * 如果此条数据有时间跨度，那么在此会议时间段内
                                 * 填写比预定会议开始时间晚的会议
                                */
                                //输入会议时常信息
                                if (j > 0)
                                {
                                    // i1 grows only when a slot directly follows the previous one;
                                    // a gap leaves it unchanged, and j = 0 resets it to 1 for each
                                    // booking.
                                    if (int.Parse(timespan[j]) == int.Parse(timespan[j - 1]) + 1)
                                        i1++;
                                }
                                else
                                {
                                    i1 = 1;
                                }
                                //筛选符合时间段的值
                                DataRow[] rows = dtMeet.Select("TimesliceID=" + timespan[j]);

                                //将此条数据的会议信息根据时间段填入预定会议表中
                                if (rows.Length > 0)
                                {
                                    DataRow r = rows[0];
                                    // Fields are joined with œ in this order: user name, booker
                                    // ID, memo, attendant count, Device, Ather, Serial, span.
                                    // rprMeeting_ItemDataBound reads them by these positions and
                                    // takes the serial and the span from the end.
                                    r[i] = dr["UserName"] + "œ" + dr["Upd_Userid"] + "œ" + dr["MeetingMemo"] + "œ" + dr["AttendantCount"] + "œ" + dr["Device"] + "œ" + dr["Ather"] + "œ" + dr["Serial"] + "œ" + "0";
                                }
                            }
                        }
                        // This runs after the inner loop so that the span value replaces the 0
                        // that loop wrote into the first slot's row.
                        DataRow[] rows1 = dtMeet.Select("TimesliceID=" + timespan[0]);
                        if (rows1.Length > 0)
                        {
                            DataRow r = rows1[0];
                            r[i] = dr["UserName"] + "œ" + dr["Upd_Userid"] + "œ" + dr["MeetingMemo"] + "œ" + dr["AttendantCount"] + "œ" + dr["Device"] + "œ" + dr["Ather"] + "œ" + dr["Serial"] + "œ" + i1;
                        }
                    }
                }
            }
        }
        // Binding raises rprMeeting_ItemDataBound once for each row of dtMeet, in row order, so
        // item 0 is the date header.
        rprMeeting.DataSource = dtMeet.DefaultView;
        rprMeeting.DataBind();
    }

    /// <summary>
    ///  会议配置设备列表
    /// </summary>
    /// <param name="strEquipment">配置设备ID</param>
    /// <returns>返回设备具体名称</returns>
    private string GetMeetingEquipment(string strEquipment)
    {
        string result = "";
        // Only the first two characters are read, each as a one-character code: "12" gives
        // 投影机,视讯设备 and "2" gives 视讯设备; any further characters are ignored.
        if (strEquipment.Length > 1)
        {
            result = GetMeetingEquipmentName(strEquipment.Substring(0, 1))
            + "," + GetMeetingEquipmentName(strEquipment.Substring(1, 1));
        }
        else
        {
            result = GetMeetingEquipmentName(strEquipment);
        }

        return result;
    }

    /// <summary>
    ///  会议的设备列表
    /// </summary>
    /// <param name="strEID">设备ID</param>
    /// <returns>设备名称</returns>
    private string GetMeetingDeviceName(string strEID)
    {
        string result = "";
        // Works on the Device text written by InsertData and tests each code by containment, not
        // by position. Examples: 1,,3 gives 投影机; 1,2,, gives 投影机,视讯设备; ,,, gives 无; and ,,3 gives
        // an empty string, because 3 adds no name but still stops the 无 case.
        if (strEID.Contains("1"))
        {
            result = "投影机";
        }
        if (strEID.Contains("2"))
        {
            if (result == "")
            {
                result = "视讯设备";
            }
            else
            {
                result += ",视讯设备" ;
            }
        }
        if (!strEID.Contains("1") && !strEID.Contains("2") && !strEID.Contains("3"))
        {
            result = "无";
        }
        return result;
    }
    
    /// <summary>
    ///  会议的设备列表
    /// </summary>
    /// <param name="strEID">设备ID</param>
    /// <returns>设备名称</returns>
    private string GetMeetingEquipmentName(string strEID)
    {
        string result = "";
        // Maps a single code: 0 gives an empty string, 1 and 2 give the projector and video names,
        // and anything else, including an empty string, gives 无.
        switch (strEID)
        {
            case "0":
                result = "";
                break;
            case "1":
                result = "投影机";
                break;
            case "2":
                result = "视讯设备";
                break;
            default:
                result = "无";
                break;
        }
        return result;
    }

    /// <summary>
    /// 获取每日会议
    /// </summary>
    /// <param name="strSerial">会议编号</param>
    /// <param name="date">会议日期</param>
    /// <returns>返回指定检索条件的DataTable</returns>
    private DataTable GetEverydayMeeting(string strSerial, string date)
    {
        string roomId = ddlSelectRoom.SelectedValue;
        // An empty room selection becomes 0, so the WHERE clause still gets a value after "RoomId
        // =".
        roomId = roomId == "" ? "0" : roomId;

        //检索信息语句
        StringBuilder strSql = new StringBuilder();
        strSql.Append(" SELECT Meeting.Serial, Meeting.MeetingDate,Meeting.TimeSpan, Meeting.RoomId,");
        strSql.Append(" Room.RoomName, Meeting.AttendantCount, Meeting.Device,Meeting.Ather, ");
        strSql.Append(" Meeting.MeetingMemo, Meeting.Upd_Userid, Users.UserName ");
        // The left outer joins keep a booking even when its room or user row is missing; RoomName
        // or UserName then come back as DBNull, which becomes empty text when BindDataList
        // concatenates it.
        strSql.Append(" FROM ( Meeting Left outer  JOIN Room ON Meeting.RoomId = Room.RoomId )");
        strSql.Append(" Left outer JOIN Users ON Meeting.Upd_Userid = Users.UserId");
        strSql.Append(" Where");
       
        //会议编号存在检索此会议，否则按日期时间检索会议
        if (strSerial == "")
       {
           // With no serial, bookings are filtered by date and by the room in ddlSelectRoom. An
           // empty date falls back to the calendar's selected day in yy-MM-dd form.
           strSql.Append(" Meeting.MeetingDate = CDate(");
            if (string.IsNullOrEmpty(date))
            {
                strSql.Append("'"+calData.SelectedDate.ToString("yy-MM-dd")+"'");
            }
            else
            {
                strSql.Append("'" + date + "'");
            }
            strSql.Append(") And ");
            strSql.Append(" Meeting.RoomId =  " + roomId + "");
        }
       else
       {
           // With a serial, only that booking is matched and the room and date are ignored;
           // DeleteData takes this path after checking that the serial parses as an integer.
           strSql.Append(" Meeting.Serial =  " + strSerial + "");
       }
       
        DataTable dtInfo = SqlHelper.SelectDataTable(strSql.ToString());
        return dtInfo;
    }

    /// <summary>
    /// 预定会议
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnConfirm_Click(object sender, EventArgs e)
    {
        // A postback after the session has expired does nothing here, not even a rebind.
        if (Session["UserID"]==null)
        {
            return;
        }
        //获取会议时间字符串
        string[] strTimes = SqlHelper.GetTimeslice();

        //判断是否已经被预定的时间
        string result = "以下时间已经被预订：\\n";
        string memo = Server.HtmlEncode(txt_MeetingMemo.Text.Replace("'", "’").Replace("\"", "”").Replace(":", "："));
        string resultTimeSpan;
        // hidTimeSpans is read as one leading character followed by œ-separated entries. Each
        // entry contains a day's short date text and ends in a two-digit slot ID, which is the
        // form of the checkbox ids made in rprMeeting_ItemDataBound.
        string timeSpan = hidTimeSpans.Value;
        if (!string.IsNullOrEmpty(timeSpan))
        {
            timeSpan = timeSpan.Substring(1, timeSpan.Length - 1);
            string[] arrTime = timeSpan.Split('œ');
            //判断已经预订的会议
            if (arrTime.Length > 0)
            {
                //处理每日已选时间之间差一个时间次取消的情况
                for (int i = 1;i <= 7;i++)
                {
                    resultTimeSpan="";
                    // Item 0 is the header row recreated on postback. Its DateWeek labels hold the
                    // seven dates of the week that was shown when the user made the selection.
                    Label day = (Label)rprMeeting.Items[0].FindControl("DateWeek" + i);
                    //查找当时的时间 
                    for (int j = 0; j < arrTime.Length;j++)
                    {
                        // An entry is matched when the date text appears anywhere in it, so any
                        // naming prefix on the rendered checkbox id does not matter. The last two
                        // characters are then taken as the slot ID.
                        if (arrTime[j].IndexOf(day.Text) >= 0)
                        {
                            resultTimeSpan += arrTime[j].Substring(arrTime[j].Length - 2,2) + ",";
                        }
                    }

                    //如果时间不为空的话，进行判断
                    if (!string.IsNullOrEmpty(resultTimeSpan))
                    {
                        resultTimeSpan = resultTimeSpan.Substring(0, resultTimeSpan.Length - 1);
                        string[] arrSelectTime = resultTimeSpan.Split(',');
                        // The slots are sorted as strings, which gives numeric order here because
                        // every slot ID taken is exactly two characters long.
                        Array.Sort(arrSelectTime);
                        for (int j = 0; j < arrSelectTime.Length; j++)
                        {
                            // Each selected slot is checked on its own. A booking of this room on
                            // that date whose TimeSpan contains the slot text counts as a clash,
                            // and it is listed with its label from strTimes.
                            DataTable timeMeeting = CheckData(day.Text, arrSelectTime[j],memo);
                            if (timeMeeting!=null && timeMeeting.Rows.Count > 0)
                            {
                                result += "日期："+ day.Text;
                                result += "  时间：" + strTimes[int.Parse(arrSelectTime[j])] + "\\n";
                            }
                        }
                    }
                }

                //如果result 中有东西，证明已被预订
                if (result != "以下时间已经被预订：\\n")
                {
                    // A single clash cancels the whole request, so no slot of the selection is
                    // booked; the grid is rebuilt and the selection is cleared.
                    result += "请您重新选择预订时间！";
                    Page.RegisterStartupScript("BookRoom", "<script language='javascript'> alert('" + result + "')</script>");
                    BindDataList();
                    hidTimeSpans.Value = "";
                    return;
                }
            }
        }

        //没有预订进行预订操作
        if (!string.IsNullOrEmpty(timeSpan))
        {
            // timeSpan was already trimmed in the block above, so it is taken again from
            // hidTimeSpans. This second pass repeats the grouping by day and runs only when no
            // clash was found.
            timeSpan = hidTimeSpans.Value.Substring(1, hidTimeSpans.Value.Length - 1);
            string[] arrTime = timeSpan.Split('œ');
            //如果不等于空的话，证明有选择时间，将输入信息数据表中
            if (arrTime.Length > 0)
            {
                //处理每日已选时间之间差一个时间次取消的情况
                for (int i = 1; i <= 7; i++)
                {
                    resultTimeSpan = "";
                    Label day = (Label)rprMeeting.Items[0].FindControl("DateWeek" + i);
                    //查找当时的时间 
                    for (int j = 0; j < arrTime.Length; j++)
                    {
                        if (arrTime[j].IndexOf(day.Text) >= 0)
                        {
                            resultTimeSpan += arrTime[j].Substring(arrTime[j].Length - 2, 2) + ",";
                        }
                    }

                    //如果时间不为空的话，进行判断
                    if (!string.IsNullOrEmpty(resultTimeSpan))
                    {
                        resultTimeSpan = resultTimeSpan.Substring(0, resultTimeSpan.Length - 1);
                        string[] arrSelectTime = resultTimeSpan.Split(',');
                        Array.Sort(arrSelectTime);

                        // selectTime collects a run of consecutive slots as ,a,b, and the run is
                        // written out when the next slot does not follow on or the list ends.
                        // Example: 16, 17, 19 gives two inserts, ,16,17 and ,19, so each booking
                        // row covers one unbroken run.
                        string selectTime = "";
                        for (int j = 0; j < arrSelectTime.Length; j++)
                        {
                            selectTime += "," + arrSelectTime[j];
                            // && binds tighter than ||, so this reads: (there is a next slot and
                            // it is not one higher) or this is the last slot.
                            if (j + 1 < arrSelectTime.Length && int.Parse(arrSelectTime[j]) + 1 != int.Parse(arrSelectTime[j + 1]) || j + 1 >= arrSelectTime.Length)
                            {
                                //每天的信息添加到数据库中
                                InsertData(day.Text, selectTime);
                                selectTime = "";
                            }
                        }
                    }
                }
            }
        }

        //清空hidTimeSpans
        BindDataList();
        // Cleared after the rebind so that a later postback does not submit the same selection
        // again.
        hidTimeSpans.Value = "";
    }

    /// <summary>
    /// 查询是否会议有存在的数据
    /// </summary>
    /// <param name="date"></param>
    /// <param name="strTime"></param>
    /// <param name="strMeetingMemo">会议事由</param>
    /// <returns></returns>
    private DataTable CheckData(string date, string strTime, string strMeetingMemo)
    {
        //检索信息语句
        StringBuilder strSql = new StringBuilder();
        // LIKE '%slot%' matches by substring: a slot counts as taken when its text appears
        // anywhere in a booking's TimeSpan for the same date and the room in ddlSelectRoom. Quotes
        // in the slot text are doubled.
        strSql.Append(" select * from Meeting where MeetingDate =");
        strSql.Append(" CDate('" + date + "') and TimeSpan like '%");
        strSql.Append(strTime.Replace("'", "''") + "%' and RoomId = ");
        strSql.Append(ddlSelectRoom.SelectedValue + "");
        DataTable dtInfo = SqlHelper.SelectDataTable(strSql.ToString());

        return dtInfo;
    }

    /// <summary>
    /// 新增数据
    /// </summary>
    /// <param name="date">会议日期</param>
    /// <param name="strTime">会议时间段</param>
    private void InsertData(string date, string strTime)
    {
        // Receives a run such as ,16,17 from btnConfirm_Click; an empty run inserts nothing.
        if (string.IsNullOrEmpty(strTime))
        {
            return;
        }

        // Drops the leading comma, leaving 16,17, the form that BindDataList splits and CheckData
        // searches.
        strTime = strTime.Substring(1, strTime.Length - 1);

        //时间段只能由时间片编号组成
        foreach (string slot in strTime.Split(','))
        {
            int slotId;
            // A slot that is not an integer stops the insert without any message, so TimeSpan
            // values written here are always integers joined by commas.
            if (!int.TryParse(slot, out slotId))
            {
                return;
            }
        }

        try
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" Insert into Meeting(");
            strSql.Append(" MeetingDate,TimeSpan,RoomId,AttendantCount, ");
            strSql.Append(" Device,Ather,MeetingMemo,Upd_Userid,Upd_Dtime ");
            strSql.Append(" )values( ");
            strSql.Append(" '" + date + "',");
            strSql.Append(" '" + strTime + "', ");
            strSql.Append(" '" + ddlSelectRoom.SelectedValue + "', ");
            strSql.Append(" '" + txt_rs.Text.Replace("'", "''") + "',");
            // The Device text is built from the three checkboxes in order: 1 or nothing, then 2 or
            // nothing, then 3, with an empty position written as a comma. Projector plus other
            // gives 1,,3, and nothing checked gives ,,,.
            string strEquipment="";
            if (ckb_ty.Checked)
            {
                strEquipment="1,";
            }
            else
            {
                strEquipment = ",";
            }
            if (ckb_sx.Checked)
            {
                strEquipment +="2,";
            }
            else
            {

                strEquipment += ",";
            }
            if (ckb_qt.Checked)
            {
                strEquipment += "3";
            }
            else
            {
                strEquipment += ",";
            }
            strSql.Append(" '" + strEquipment.Trim() + "',");
            // Line breaks are removed, and quotes and colons are swapped for full-width forms
            // before HTML encoding. This leaves no straight quote in the SQL literal or in the
            // single-quoted showDiv arguments that rprMeeting_ItemDataBound builds, and keeps the
            // text on one line. This value goes into the Ather column.
            strSql.Append(" '" + Server.HtmlEncode(txt_qt.Text.Replace("\r\n", "").Replace("\n", "").Replace("'", "’").Replace("\"", "”").Replace(":", "：")) + "',");
            strSql.Append(" '" + Server.HtmlEncode(txt_MeetingMemo.Text.Replace("\r\n", "").Replace("\n", "").Replace("'", "’").Replace("\"", "”").Replace(":", "：")) + "',");
            // Upd_Userid records the booker; DeleteData and rprMeeting_ItemDataBound compare it
            // with StrSessionUserID to decide who may cancel.
            strSql.Append(" '" + Session["UserID"].ToString().Trim() + "',");
            strSql.Append("  date())");
            SqlHelper.ExecuteNonQuery(strSql.ToString());
        }
        catch
        {
            // An error is shown only as a generic alert. Each run has its own try block, so the
            // remaining runs still get their own attempt.
            Page.RegisterStartupScript("BookRoom", "<script language='javascript'>alert('数据库异常!')</script>");
        }
    }

    #endregion

    #region 删除会议

    /// <summary>
    /// 删除数据
    /// </summary>
    /// <param name="strid">会议编号</param>
    private void DeleteData(string strid)
    {
        if (string.IsNullOrEmpty(strid))
        {
            return;
        }

        int serial;
        // Only an integer serial goes on to the queries, and the parsed int is what gets written
        // into them.
        if (!int.TryParse(strid, out serial))
        {
            return;
        }

        try
        {
            //只有预订人或管理员可以取消预订
            DataTable dtMeeting = GetEverydayMeeting(serial.ToString(), "");
            // The booking is looked up by serial first; an unknown serial, or a user who is
            // neither a manager nor the booker, stops here without any message. If
            // Session["Admin_flag"] is missing, BoolIsManager throws, and the catch below turns
            // that into the database alert.
            if (dtMeeting.Rows.Count == 0 || !(BoolIsManager || StrSessionUserID.Equals(dtMeeting.Rows[0]["Upd_Userid"].ToString())))
            {
                return;
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" Delete from Meeting Where Meeting.Serial =  " + serial + " ");
            SqlHelper.ExecuteNonQuery(strSql.ToString());
        }
        catch
        {
            Page.RegisterStartupScript("BookRoom", "<script language='javascript'>alert('数据库异常!')</script>");
        }
    }

    /// <summary>
    ///  本地数据库更新
    /// </summary>
    /// <param name="strOperate"></param>
    /// <param name="strSql"></param>
    private void UpdateDatabase(string strOperate,string strSql)
    {
        switch (strOperate)
        {
            case "insert":
                break;
            case "update":
                break;
            case "delete":
                break;
            case "deleteinsert":
                break;
        }
    }

    #endregion

    #region 数据绑定

    /// <summary>
    /// 生成每行日期及格式数据
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void rprMeeting_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        // Only data items are handled: item 0 is the date header taken from dtMeet row 0, and
        // every later item is either a time-slot row or the 下午 divider.
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            // For the other rows, startDate is parsed from hidStartDate, which BindDataList sets
            // before binding; day i of the week is startDate.AddDays(i - 1).
            if (e.Item.ItemIndex != 0)
            {
                //获取开始时间
                DateTime startDate = DateTime.Parse(hidStartDate.Value);

                //获取时间段列对象
                Label lblTimesliceID = (Label)e.Item.FindControl("lblTimesliceID");

                //获取时间列对象
                HtmlTableCell tdTimeDate = (HtmlTableCell)e.Item.FindControl("tdTimeDate");
                tdTimeDate.Style.Add("TEXT-ALIGN", "left");

                //判段是否是下午行
                if (!lblTimesliceID.Text.Equals("-2"))
                {
                    //绑定详细会议信息
                    for (int i = 1; i <= 7; i++)
                    {
                        //获取会议单元格
                        HtmlTableCell tdMeetingContent = (HtmlTableCell)e.Item.FindControl("tdMeetingContent" + i);

                        //获取绑定的会议详细信息
                        Label lblMeeting = (Label)e.Item.FindControl("DateWeek" + i);

                        //判断数据库中的数据是否为空，不为空的话进行处理
                        if (!string.IsNullOrEmpty(lblMeeting.Text))
                        {
                            //分割会议信息
                            string[] arrMeeting = lblMeeting.Text.Split('œ');

                            //预订人
                            string username = arrMeeting[0];
                            //会议事由
                            string meetingmemo = CutOutString(arrMeeting[2], 4);
                            //参会人数
                            string attendantcount = arrMeeting[3];
                            //设备需求
                            string device = GetMeetingDeviceName(arrMeeting[4]);
                            //附件启用的地方，现未启用保存内容为空
                            string ather = arrMeeting[5];

                            //获取单元格的跨度
                            int rowspan = string.IsNullOrEmpty(arrMeeting[arrMeeting.Length - 1]) ? 0 : int.Parse(arrMeeting[arrMeeting.Length - 1]);

                            //大于1证明至少会议时长至少半小时
                            if (rowspan >= 1)
                            {
                                // A span of 1 or more marks a booking's first slot and merges its
                                // cell over that many rows. A span of 0 marks a later slot of the
                                // same booking, whose cell is hidden so the merged cell above
                                // covers it. Example: a 16,17,18 booking spans 3 rows starting at
                                // slot 16.
                                tdMeetingContent.RowSpan = rowspan;
                            }
                            else
                            {
                                tdMeetingContent.Visible = false;
                            }

                            //格式化详细会议信息
                            string meetingsummary = arrMeeting[0] + "','" + arrMeeting[2] + "','" + arrMeeting[3] + "','" + device + "','" + ather;
                            // meetingsummary joins user name, memo, count, device names and Ather
                            // with ',' so that inside showDiv('...') it becomes five separate
                            // string arguments. The memo shown in the cell itself is shortened by
                            // CutOutString. The cancel icon below passes the second-last field,
                            // the serial, to deleteData.
                            lblMeeting.Text = "<table style=\"cursor:pointer; width:100%;\" ><tr><td align=\"left\" onclick=\"javascript:showDiv('" + meetingsummary + "')\">"
                                + meetingmemo + "</td>";

                            //判断是否权限转让是否允许删除已预定会议
                            if (BoolIsManager || StrSessionUserID.Equals(arrMeeting[1]))
                            {
                                //开放删除会议权限
                                tdMeetingContent.Align = "right";

                                //当前时间小于或等于预定时间修改 时间判断修改为 日期小于，或日期小于或等于且时间时间片小于当前时间片开放删除权限
                                if (DateTime.Now.Date <= startDate.AddDays(i - 1).Date && (DateTime.Now.Date != startDate.AddDays(i - 1).Date || (DateTime.Now.Date == startDate.AddDays(i - 1).Date && int.Parse(lblTimesliceID.Text) >= GetDateTimeNowTimeslice())))
                                    lblMeeting.Text = lblMeeting.Text + "<td  align=\"top\" title=\"预订取消\"><image id=\"" + startDate.AddDays(i - 1).ToShortDateString() + lblTimesliceID.Text + "\" Src = \"images/del.png\" onmouseover=\"javascript:document.getElementById(this.id).src='images/del1.png'; \" onmouseout=\"javascript:document.getElementById(this.id).src='images/del.png';\" onclick=\"javascript:deleteData('"
                                        + arrMeeting[arrMeeting.Length - 2] + "')\"/></td>";
                            }
                            else
                                lblMeeting.Text = lblMeeting.Text +
                                    "<td align=\"right\"  onclick=\"javascript:showDiv('" + meetingsummary + "')\">&nbsp;</td>";
                            // Both branches above leave a two-cell first row, so the colspan=2
                            // rows added here line up under it.
                            lblMeeting.Text = lblMeeting.Text +
                                    "</tr><tr><td  align=\"left\" colspan=\"2\" onclick=\"javascript:showDiv('" + meetingsummary + "')\" >"
                                    + "</td></tr><tr><td colspan=\"2\" align=\"left\" onclick=\"javascript:showDiv('" + meetingsummary + "')\" >"
                                    + "</td></tr></table>";

                            //恢复样式、绑定预定会议背景样式
                            tdMeetingContent.Attributes.Remove("class");
                            // The booker's own bookings get tableSelectTimeT and all others get
                            // tableSelectTime, whatever the manager flag; the old class is removed
                            // first so only one class is set.
                            if (StrSessionUserID.Equals(arrMeeting[1]))
                            {
                                tdMeetingContent.Attributes.Add("class", "tableSelectTimeT");
                            }
                            else
                            {
                                tdMeetingContent.Attributes.Add("class", "tableSelectTime");
                            }
                        }
                        //没有预定的会议，绑定时候特殊处理
                        else
                        {
                            //给td添加ybond属性，以标识当时选择的日历时间，tdclick事件调用
                            CheckBox chkTimeSpan = new CheckBox();
                            // The checkbox id is the day's short date followed by the slot ID.
                            // This is the text btnConfirm_Click later searches for in
                            // hidTimeSpans, reading the last two characters as the slot.
                            chkTimeSpan.ID = startDate.AddDays(i - 1).ToShortDateString() + lblTimesliceID.Text;
                            chkTimeSpan.Attributes.Add("onclick", "javascript:addTimeSpans(this.id);");
                            chkTimeSpan.Attributes.Add("title", "选择预订时间");
                            chkTimeSpan.Attributes.Add("style", "cursor:pointer;");

                            //当前时间小于预定时间的 时间修改 日期小于修改为日期小于或等于且时间时间片小于当前时间片时无法预订
                            if (DateTime.Now.Date <= startDate.AddDays(i - 1).Date && (DateTime.Now.Date != startDate.AddDays(i - 1).Date || (DateTime.Now.Date == startDate.AddDays(i - 1).Date && int.Parse(lblTimesliceID.Text) >= GetDateTimeNowTimeslice())))
                            {
                            }
                            else
                            {
                                // The same test controls the cancel icon above. A cell stays
                                // active when its day is after today, or when it is today and its
                                // slot ID is at or above GetDateTimeNowTimeslice. A booking over
                                // several slots renders only its first slot's cell, so its cancel
                                // icon disappears once that first slot is no longer active.
                                chkTimeSpan.Visible = false;
                            }

                            //预定会议时间表格添加预定会议时间单选按钮
                            tdMeetingContent.Controls.Add(chkTimeSpan);
                        }
                    }
                }
                else
                {
                    //获取单元格
                    HtmlTableCell tdTimeDateTemp = (HtmlTableCell)e.Item.FindControl("tdTimeDate");
                    //将日期所在的单元格进行合并，并且日期显示在中间，修改样式为周标题的样式
                    tdTimeDateTemp.ColSpan = 1;
                    tdTimeDateTemp.Style.Add("TEXT-ALIGN", "left");
                    tdTimeDateTemp.Attributes.Add("class", "td_week");
                    // The 下午 divider row shows only its label cell, styled as td_week; all seven
                    // day cells are hidden.
                    for (int i = 1; i <= 7; i++)
                    {
                        HtmlTableCell tdMeetingContent = (HtmlTableCell)e.Item.FindControl("tdMeetingContent" + i);
                        tdMeetingContent.Visible = false;
                    }
                }
            }
            else
            {
                //获取行
                HtmlTableRow trTimeDate = (HtmlTableRow)e.Item.FindControl("trTimeDate");
                // Row 0 is the date header: the row and its cells get the scroll header classes,
                // and today's date is shown in red.
                trTimeDate.Attributes.Add("class", "scrollColThead");

                //获取日期单元格
                HtmlTableCell tdTimeDate = (HtmlTableCell)e.Item.FindControl("tdTimeDate");
                tdTimeDate.Style.Add("TEXT-ALIGN", "left");
                //设置固定列单元格头行样式
                tdTimeDate.Attributes.Add("class", "scrollRowThead scrollCR");

                //绑定日期行数据
                for (int i = 1; i <= 7; i++)
                {
                    //获取周日期
                    Label lblTimeDate = (Label)e.Item.FindControl("DateWeek" + i);
                    HtmlTableCell tdMeetingContent = (HtmlTableCell)e.Item.FindControl("tdMeetingContent" + i);
                    tdMeetingContent.Style.Add("TEXT-ALIGN", "center");
                    //将今天的日期显示标记为红色
                    if (!string.IsNullOrEmpty(lblTimeDate.Text))
                    {
                        // The label texts are the short dates GetDataByDate wrote into row 0,
                        // parsed back under the same culture.
                        if (DateTime.Now.Date == DateTime.Parse(lblTimeDate.Text).Date)
                        {
                            lblTimeDate.ForeColor = System.Drawing.Color.Red;
                        }
                    }
                    //设置日期单元格头行样式
                    tdMeetingContent.Attributes.Add("class", "scrollRowThead scrollCR");
                }
            }
        }
    }

    /// <summary>
    /// 获取特定时间的时间片
    /// </summary>
    /// <returns></returns>
    private int GetDateTimeNowTimeslice()
    {
        // Returns the ID of the next half-hour slot to start: twice the hour, plus 1 before half
        // past or plus 2 from half past on. At 9:10 it gives 19 and at 9:45 it gives 20. By the
        // export labels, where slot 16 is 8:00–8:30, these are 9:30–10:00 and 10:00–10:30, so the
        // slot already under way can no longer be booked or cancelled.
        return DateTime.Now.Hour * 2 + (DateTime.Now.Minute < 30 ? 1 : 2);
    }

    #region 周切换

    /// <summary>
    /// 切换月
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.WebControls.MonthChangedEventArgs"/> instance containing the event data.</param>
    protected void calData_VisibleMonthChanged(object sender, MonthChangedEventArgs e)
    {
        //格式化日历选择控件样式
        calData.TodayDayStyle.BackColor = System.Drawing.Color.White;
        calData.TodayDayStyle.ForeColor = System.Drawing.Color.BlueViolet;

        //如果切换到当月的日期，选中设置到当前的日期，否则到1号
        if (calData.SelectedDate.Month == e.NewDate.Month)
        {
            // Only the month number is compared, not the year. On a match the selected day stays;
            // otherwise the first day of the newly shown month is selected, so the grid follows
            // the calendar.
            calData.SelectedDate = calData.SelectedDate;
        }
        else
        {
            calData.SelectedDate = new DateTime(e.NewDate.Year, e.NewDate.Month, 1);
        }

        //更新绑定数据
        BindDataList();
    }

    /// <summary>
    /// 获取某日期在该周一的日期
    /// </summary>
    /// <param name="date">该周某日的日期</param>
    /// <returns>本周星期一时间</returns>
    private DateTime GetStartDateByDate(DateTime date)
    {
        // GetWeek counts the days since Monday, so weeks run Monday to Sunday: a Sunday steps back
        // 6 days and a Monday stays as it is. The time of day in date is kept.
        return date.AddDays(-GetWeek(date.DayOfWeek));
    }

    /// <summary>
    /// 返回星期值
    /// </summary>
    /// <param name="week">某一周日期</param>
    /// <returns>返回星期值</returns>
    private int GetWeek(DayOfWeek week)
    {
        switch (week)
        {
            case System.DayOfWeek.Monday:
                return 0;
            case System.DayOfWeek.Tuesday:
                return 1;
            case System.DayOfWeek.Wednesday:
                return 2;
            case System.DayOfWeek.Thursday:
                return 3;
            case System.DayOfWeek.Friday:
                return 4;
            case System.DayOfWeek.Saturday:
                return 5;
            case System.DayOfWeek.Sunday:
                return 6;
            default:
                return 1;
        }
    }

    /// <summary>
    /// 获取当选择年月的会议室预定情况
    /// </summary>
    /// <param name="startDate">星期一日期</param>
    private void GetDataByDate(string startDate)
    {
        // An empty startDate falls back to the current day as it is, without moving back to
        // Monday.
        DateTime bd = System.DateTime.Now;
        if (!string.IsNullOrEmpty(startDate))
        {
            bd = DateTime.Parse(startDate);
        }
        // Writes seven consecutive short dates into columns 2 to 8 of row 0, the 上午 row that
        // doubles as the header; BindDataList then reads them back as query dates.
        for (int i = 2; i <= 8; i++)
        {
            dtMeet.Rows[0][i] = bd.ToShortDateString();
            bd = bd.AddDays(1);
        }
    }

    /// <summary>
    /// 获取每周会议
    /// </summary>
    /// <param name="startDate">开始日期</param>
    /// <param name="endDate">结束日期</param>
    /// <returns></returns>
    private DataTable GetWeekMeeting(string startDate,string endDate)
    {
        // Uses the export room list rather than ddlSelectRoom, so the export can cover a different
        // room from the one shown in the grid.
        string roomId = DDLExcelRoom.SelectedValue;
        roomId = roomId == "" ? "0" : roomId;

        //检索信息语句
        StringBuilder strSql = new StringBuilder();
        strSql.Append(" SELECT Meeting.Serial, Meeting.MeetingDate,Meeting.TimeSpan, Meeting.RoomId,");
        strSql.Append(" Room.RoomName, Meeting.AttendantCount, Meeting.Device, ");
        strSql.Append(" Meeting.MeetingMemo, Meeting.Upd_Userid, Users.UserName ");
        strSql.Append(" FROM ( Meeting Left outer  JOIN Room ON Meeting.RoomId = Room.RoomId )");
        strSql.Append(" Left outer JOIN Users ON Meeting.Upd_Userid = Users.UserId");
        strSql.Append(" Where");
        // BETWEEN includes both end dates. Single quotes in the typed dates are doubled, and a
        // null date becomes empty text. Unlike GetEverydayMeeting, this query returns no Ather
        // column.
        strSql.Append(" Meeting.MeetingDate between CDate('" + (startDate ?? "").Replace("'", "''") + "') And CDate('" + (endDate ?? "").Replace("'", "''") + "')");
        strSql.Append(" And Meeting.RoomId =  " + roomId + "");
        DataTable dtInfo = SqlHelper.SelectDataTable(strSql.ToString());
        return dtInfo;
    }
    #endregion
    #endregion

    /// <summary>
    /// 切换上周日期并加载页面数据
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void imgPerWeek_Click(object sender, ImageClickEventArgs e)
    {
        if (!string.IsNullOrEmpty(hidStartDate.Value))
        {
            // Steps back from the Monday of the week on screen, not from the selected day; setting
            // VisibleDate moves the calendar to the month of the new date.
            calData.SelectedDate = DateTime.Parse(hidStartDate.Value).AddDays(-7);
        }
        else
        {
            calData.SelectedDate = System.DateTime.Now;
        }
        calData.VisibleDate = calData.SelectedDate;
        BindDataList();
    }

    /// <summary>
    /// 切换下周日期并加载页面数据
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void imgNextWeek_Click(object sender, ImageClickEventArgs e)
    {
        if (!string.IsNullOrEmpty(hidStartDate.Value))
        {
            // Same as imgPerWeek_Click, but seven days forward.
            calData.SelectedDate = DateTime.Parse(hidStartDate.Value).AddDays(7);
        }
        else
        {
            calData.SelectedDate = System.DateTime.Now;
        }
        calData.VisibleDate = calData.SelectedDate;
        BindDataList();
    }

    /// <summary>
    /// 撤销预订并加载页面数据
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void hidDelData_ValueChanged(object sender, EventArgs e)
    {
        //未登录时不进行任何操作
        if (Session["UserID"] == null)
        {
            return;
        }
        // The value is read as a meeting serial, the one rprMeeting_ItemDataBound passes to
        // deleteData on the cancel icon. A HiddenField raises ValueChanged only when the posted
        // value differs from the previous one.
        string delMeetingId = hidDelData.Value;
        if (!string.IsNullOrEmpty(delMeetingId))
        {
            DeleteData(delMeetingId);
        }
        BindDataList();
    }

    /// <summary>
    /// 导出excel文件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void div_btn_excel_Click(object sender, EventArgs e)
    {
        // When the export succeeds, Response.End in ExportDsToXls ends the request, so
        // BindDataList below runs only when HtmlToExcel returns early with the no-data alert.
        HtmlToExcel(tb_Star_date.Text, tb_End_date.Text);
        BindDataList();
    }
    #endregion
    #endregion


    #region  导出方法
    /// <summary>
    /// 将dataGrid的数据转化为excel文件
    /// </summary>
    protected void HtmlToExcel(string strStar_date, string strEnd_date)
    {
        // Loads every booking of the export room between the two typed dates, both included; if
        // there are no rows, an alert is shown and no file is written.
        DataTable table = GetWeekMeeting(strStar_date, strEnd_date);
        if (table ==null ||table.Rows.Count == 0)
        {
            Page.RegisterStartupScript("BookRoom", "<script language='javascript'>alert('此日期范围无资料!')</script>");
            return;
        }
        DateTime bd = System.Convert.ToDateTime(strStar_date);
        DateTime ed = System.Convert.ToDateTime(strEnd_date);

        int start;
        int end;
        int intTemp = 1;
        bool boolColor = true;
        string strHtml = "";
        strHtml = "<table border=1 >";
        TimeSpan spannum = ed - bd;
        // span is the number of days in the range counting both ends; the table has span + 1
        // columns, the first one for time labels. Example: a start and end six days apart give
        // span 7 and 8 columns.
        int span = System.Math.Abs(spannum.Days + 1);
        strHtml = strHtml + "<tr><td align=center style='BACKGROUND:lightskyblue;font-size:large' colspan=" + (span + 1).ToString() + "><strong>" + DDLExcelRoom.SelectedItem.Text + "预订情况一览</strong></td></tr>";

        bd = System.Convert.ToDateTime(strStar_date);
        ed = System.Convert.ToDateTime(strEnd_date);
        //dataGrid转换成htmltable,加标题
        strHtml = strHtml + "<tr>";
        // Weekday header row: the background switches between lightyellow and orangered after each
        // Sunday, so Monday-to-Sunday weeks alternate in colour.
        for (int s = 0; s <= span; s++)
        {
            if (s == 0)
            {
                strHtml = strHtml + "<td align=center style='BACKGROUND:lightyellow' width=80px>       </td>";
            }
            else
            {
                if (boolColor)
                {
                    strHtml = strHtml + "<td align=center style='BACKGROUND:lightyellow'>";
                }
                else
                {
                    strHtml = strHtml + "<td align=center style='BACKGROUND:orangered'>";
                }
                switch (bd.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        strHtml = strHtml + "周一</td>";
                        break;
                    case DayOfWeek.Tuesday:
                        strHtml = strHtml + "周二</td>";
                        break;
                    case DayOfWeek.Wednesday:
                        strHtml = strHtml + "周三</td>";
                        break;
                    case DayOfWeek.Thursday:
                        strHtml = strHtml + "周四</td>";
                        break;
                    case DayOfWeek.Friday:
                        strHtml = strHtml + "周五</td>";
                        break;
                    case DayOfWeek.Saturday:
                        strHtml = strHtml + "周六</td>";
                        break;
                    case DayOfWeek.Sunday:
                        strHtml = strHtml + "周日</td>";
                        boolColor = !boolColor;
                        break;
                }
                bd = bd.AddDays(1);
            }
        }
        strHtml = strHtml + "</tr>";

        //重新给开始时间和结束时间
        bd = System.Convert.ToDateTime(strStar_date);
        ed = System.Convert.ToDateTime(strEnd_date);

        //生成daterow
        strHtml = strHtml + "<tr>";
        for (int s = 0; s <= span; s++)
        {
            if (s == 0)
            {
                strHtml = strHtml + "<td style='BACKGROUND:lightblue'>上午</td>";
            }
            else
            {
                strHtml = strHtml + "<td align=center style='BACKGROUND:orange'>" + bd.Month + "月" + bd.Day + "日</td>";
                bd = bd.AddDays(1);
            }
        }
        strHtml = strHtml + "</tr>";

        //添加上午时间行
        for (int i = 0; i < 8; i++)
        {
            //重新给开始时间和结束时间
            bd = System.Convert.ToDateTime(strStar_date);
            ed = System.Convert.ToDateTime(strEnd_date);

            // Morning rows cover slot IDs 16 to 23, labelled 8:00 to 12:00; the afternoon loop
            // below covers 26 to 35, labelled 13:00 to 18:00.
            start = 16 + i;
            intTemp = 1;
            strHtml = strHtml + "<tr>";
            for (int s = 0; s <= span; s++)
            {
                if (s == 0)
                {
                    switch (start)
                    {
                        case 16:
                            strHtml = strHtml + "<center><td style='BACKGROUND:pink'>8:00 - 8:30</td></center>";
                            break;
                        case 17:
                            strHtml = strHtml + "<center><td style='BACKGROUND:pink'>8:30 - 9:00</td></center>";
                            break;
                        case 18:
                            strHtml = strHtml + "<center><td style='BACKGROUND:pink'>9:00 - 9:30</td></center>";
                            break;
                        case 19:
                            strHtml = strHtml + "<center><td style='BACKGROUND:pink'>9:30 -10:00</td></center>";
                            break;
                        case 20:
                            strHtml = strHtml + "<center><td style='BACKGROUND:pink'>10:00-10:30</td></center>";
                            break;
                        case 21:
                            strHtml = strHtml + "<center><td style='BACKGROUND:pink'>10:30-11:00</td></center>";
                            break;
                        case 22:
                            strHtml = strHtml + "<center><td style='BACKGROUND:pink'>11:00-11:30</td></center>";
                            break;
                        case 23:
                            strHtml = strHtml + "<center><td style='BACKGROUND:pink'>11:30-12:00</td></center>";
                            break;
                    }
                }
                else
                {
                    // Bookings for day bd are found by comparing MeetingDate with the date text in
                    // yyyy/MM/dd form through DataTable.Select.
                    DataRow[] selDataRow = table.Select("MeetingDate = '" + bd.Date.ToString("yyyy/MM/dd") + "'");
                    if (selDataRow != null && selDataRow.Length > 0)
                    {
                        intTemp = 1;
                        // For each booking that day: if its TimeSpan contains this slot but not
                        // the one before, this is its first slot, and a cell is written spanning
                        // the following slots it also contains. If it contains both this slot and
                        // the one before, the cell above already covers this row and nothing is
                        // written. intTemp drops to 0 once the slot is handled, so a day gets at
                        // most one cell per slot, and an empty cell is written only at the last
                        // booking when none matched.
                        for (int j = 0; j <= selDataRow.Length - 1; j++)
                        {
                            int rowspan = 1;
                            DataRow knowRow = selDataRow[j];
                            if (knowRow["TimeSpan"].ToString().Contains(start.ToString()))
                            {
                                if (!knowRow["TimeSpan"].ToString().Contains((start - 1).ToString()))
                                {
                                    // Example: TimeSpan 16,17,18 at start 16 gives rowspan 3. u
                                    // stops at 5, so a cell never spans more than 6 rows.
                                    for (int u = 1; u <= 5; u++)
                                    {
                                        if (!knowRow["TimeSpan"].ToString().Contains((start + u).ToString()))
                                        {
                                            break;
                                        }
                                        rowspan++;
                                    }
                                    if (intTemp == 1)
                                    {
                                        strHtml = strHtml + "<td style='BACKGROUND:silver;font-size:x-small' rowspan='" + rowspan.ToString() + "'>";
                                        strHtml = strHtml + "预订人：" + knowRow["UserName"].ToString() + "<br>";
                                        strHtml = strHtml + "会议事由：" + knowRow["MeetingMemo"].ToString() + "<br>";
                                        strHtml = strHtml + "参会人数：" + knowRow["AttendantCount"].ToString() + "<br>";
                                        // The Device flags are shown as names through
                                        // GetMeetingDeviceName under the 备注 label.
                                        strHtml = strHtml + "备注：" + GetMeetingDeviceName(knowRow["Device"].ToString()) ;

                                        strHtml = strHtml + "</td>";
                                    }
                                }
                                intTemp = 0;
                            }
                            else if (j == selDataRow.Length - 1 && intTemp == 1)
                            {
                                strHtml = strHtml + "<td>";

                                strHtml = strHtml + "</td>";
                                intTemp = 0;
                            }
                        }
                    }
                    else
                    {
                        strHtml = strHtml + "<td>";

                        strHtml = strHtml + "</td>";
                    }
                    bd = bd.AddDays(1);
                }
            }
            strHtml = strHtml + "</tr>";
        }
        strHtml = strHtml + "<tr><td align = 'left' style='BACKGROUND:lightblue;' colspan=" + (span + 1).ToString() + ">下午</td></tr>";

        //添加下午时间行
        for (int i = 0; i < 10; i++)
        {
            //重新给开始时间和结束时间
            bd = System.Convert.ToDateTime(strStar_date);
            ed = System.Convert.ToDateTime(strEnd_date);
            // Afternoon rows repeat the morning logic for IDs 26 to 35; IDs 24 and 25 are left out
            // here as they are in BindDataList.
            start = 26 + i;
            intTemp = 1;

            strHtml = strHtml + "<tr>";
            for (int s = 0; s <= span; s++)
            {
                if (s == 0)
                {
                    switch (start)
                    {
                        case 26:
                            strHtml = strHtml + "<td style='BACKGROUND:pink'>13:00-13:30</td>";
                            break;
                        case 27:
                            strHtml = strHtml + "<td style='BACKGROUND:pink'>13:30-14:00</td>";
                            break;
                        case 28:
                            strHtml = strHtml + "<td style='BACKGROUND:pink'>14:00-14:30</td>";
                            break;
                        case 29:
                            strHtml = strHtml + "<td style='BACKGROUND:pink'>14:30-15:00</td>";
                            break;
                        case 30:
                            strHtml = strHtml + "<td style='BACKGROUND:pink'>15:00-15:30</td>";
                            break;
                        case 31:
                            strHtml = strHtml + "<td style='BACKGROUND:pink'>15:30-16:00</td>";
                            break;
                        case 32:
                            strHtml = strHtml + "<td style='BACKGROUND:pink'>16:00-16:30</td>";
                            break;
                        case 33:
                            strHtml = strHtml + "<td style='BACKGROUND:pink'>16:30-17:00</td>";
                            break;
                        case 34:
                            strHtml = strHtml + "<td style='BACKGROUND:pink'>17:00-17:30</td>";
                            break;
                        case 35:
                            strHtml = strHtml + "<td style='BACKGROUND:pink'>17:30-18:00</td>";
                            break;
                    }
                }
                else
                {
                    DataRow[] selDataRow = table.Select("MeetingDate = '" + bd.Date.ToString("yyyy/MM/dd") + "'");
                    if (selDataRow != null && selDataRow.Length > 0)
                    {
                        intTemp = 1;
                        for (int j = 0; j <= selDataRow.Length - 1; j++)
                        {
                            int rowspan = 1;
                            DataRow knowRow = selDataRow[j];
                            if (knowRow["TimeSpan"].ToString().Contains(start.ToString()))
                            {
                                if (!knowRow["TimeSpan"].ToString().Contains((start - 1).ToString()))
                                {
                                    for (int u = 1; u <= 5; u++)
                                    {
                                        if (!knowRow["TimeSpan"].ToString().Contains((start + u).ToString()))
                                        {
                                            break;
                                        }
                                        rowspan++;
                                    }
                                    if (intTemp == 1)
                                    {
                                        strHtml = strHtml + "<td style='BACKGROUND:silver;font-size:x-small' rowspan='" + rowspan.ToString() + "'>";
                                        strHtml = strHtml + "预订人：" + knowRow["UserName"].ToString() + "<br>";
                                        strHtml = strHtml + "会议事由：" + knowRow["MeetingMemo"].ToString() + "<br>";
                                        strHtml = strHtml + "参会人数：" + knowRow["AttendantCount"].ToString() + "<br>";
                                        strHtml = strHtml + "备注：" + GetMeetingDeviceName(knowRow["Device"].ToString()) ;
                                        strHtml = strHtml + "</td>";
                                    }
                                }
                                intTemp = 0;
                            }
                            else if (j == selDataRow.Length - 1 && intTemp == 1)
                            {
                                strHtml = strHtml + "<td>";

                                strHtml = strHtml + "</td>";
                                intTemp = 0;
                            }
                        }
                    }
                    else
                    {
                        strHtml = strHtml + "<td>";

                        strHtml = strHtml + "</td>";
                    }
                    bd = bd.AddDays(1);
                }
            }
            strHtml = strHtml + "</tr>";
        }

        strHtml = strHtml + "</table>";
        ExportDsToXls(this.Page, "会议室预订表格", strHtml);
    }

    /// <summary>
    /// 将指定的内容到导出为xls文件
    /// </summary>
    /// <param name="page">当前的请求页面</param>
    /// <param name="fileName">要导出的文件名（不带扩展名）</param>
    /// <param name="html">导出的内容</param>
    protected void ExportDsToXls(System.Web.UI.Page page, String fileName, string html)
    {
        System.IO.StringWriter stringWrite = new System.IO.StringWriter();
        System.Web.UI.HtmlTextWriter htmlWrite = new System.Web.UI.HtmlTextWriter(stringWrite);
        // Clears anything already buffered so that only the spreadsheet HTML is sent.
        Response.Clear();
        Response.Charset = "gb2312";
        // The body is HTML sent with the Excel content type, and gb2312 is declared in both the
        // response header and a meta tag, so the Chinese text is decoded the same way when the
        // file is opened.
        Response.ContentType = "application/vnd.ms-excel";
        Response.ContentEncoding = System.Text.Encoding.GetEncoding("gb2312");

        // The file name is URL-encoded so that the Chinese name can travel in the header.
        Response.AppendHeader("Content-Disposition", "attachment;filename=" + System.Web.HttpUtility.UrlEncode(fileName) + ".xls");
        Response.Write("<html><head><META http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\"></head><body>");
        Response.Write(html);
        Response.Write(stringWrite.ToString());
        Response.Write("</body></html>");
        // Response.End sends the output and ends the request by throwing ThreadAbortException, so
        // the caller's statements after this call are skipped.
        Response.End();
        htmlWrite.Close();
        htmlWrite.Flush();
        stringWrite.Close();
        stringWrite.Flush();
    }
    #endregion

    /// <summary>
    /// 截取所需内容
    /// </summary>
    /// <returns></returns>
    protected string CutOutString(string strMsg, int iLength)
    {
        // Text is shortened only when its gb2312 byte count is above 2 × iLength. Each gb2312
        // character takes at most 2 bytes, so such text has more than iLength characters and the
        // loop stays in range. index adds 1 for each character above 255 and 2 for each other
        // character among the first iLength characters; that many characters are kept, followed by
        // "..". With iLength 4, six Chinese characters (12 bytes) keep 4, and ten ASCII letters
        // (10 bytes) keep 8.
        if (System.Text.Encoding.GetEncoding("gb2312").GetByteCount(strMsg) > iLength * 2)
        {
            int index = 0;
            int maxLength = strMsg.Length;
            for (int iStep = 0; iStep < iLength; iStep++)
            {
                if (strMsg[iStep] > 255)
                {
                    index += 1;
                }
                else
                {
                    index += 2;
                }
            }
            return strMsg.Substring(0, Math.Min(index, maxLength)) + "..";
        }
        return strMsg;
    }



}
