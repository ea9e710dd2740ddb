<%@ Page Language="C#" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Frameset//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-frameset.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>会议室预订系统</title>
</head>
<frameset rows="60,*">
    <frame name="topFrame" src="top.aspx" scrolling="no" />
    <frameset cols="180,*">
        <frame name="leftFrame" src="leFrm.aspx" />
        <frame name="mainFrame" src="bookroom.aspx" />
    </frameset>
</frameset>
</html>
