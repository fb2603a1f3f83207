<%@ Page Language="C#" Inherits="Web.Stat.Stat_Instrm_Retirement" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>设备停用统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Instrm_Retirement" data-show="Stat_Instrm_Retirement_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>日期类型</td>
                    <td><label><input type="radio" id="rad_StartDate" name="DateCol" value="a.StartDate" data-column="a.StartDate" data-setcol="TB_StartDate|TB_StopDate" />启用日期</label> <label><input type="radio" id="rad_ManDate" name="DateCol" value="a.ManDate" data-column="a.ManDate" data-setcol="TB_StartDate|TB_StopDate" />出厂日期</label> <label><input type="radio" id="rad_RetireDate" name="DateCol" value="l.RetireDate" checked="checked" data-column="l.RetireDate" data-setcol="TB_StartDate|TB_StopDate" />停用日期</label></td>
                    <td>起始日期</td>
                    <td><asp:TextBox ID="TB_StartDate" runat="server" data-col="l.RetireDate" data-op=">=" data-label="起始日期" /></td>
                    <td>截止日期</td>
                    <td><asp:TextBox ID="TB_StopDate" runat="server" data-col="l.RetireDate" data-op="<=" data-label="截止日期" /></td>
                </tr>
                <tr>
                    <td>统计方式</td>
                    <td><span data-form="tb_Form_StatByDate"><label><input type="radio" id="rad_byYear" name="StatByDate" value="year" />按年</label> <label><input type="radio" id="rad_byMonth" name="StatByDate" value="month" checked="checked" />按月</label></span></td>
                    <td>统计类型</td>
                    <td><span data-form="tb_Form_InstrmFlag"><label><input type="radio" id="rad_all" name="InstrmFlag" value="" checked="checked" />全部</label> <label><input type="radio" id="rad_instrm" name="InstrmFlag" value="1" />设备</label> <label><input type="radio" id="rad_Accessory" name="InstrmFlag" value="2" />附件</label></span></td>
                    <td>设备类别</td>
                    <td><asp:DropDownList ID="ddl_instrmClass" runat="server" data-col="e.InstrmClass" data-label="设备类别" /></td>
                </tr>
                <tr>
                    <td>设备名称</td>
                    <td><asp:TextBox ID="txt_instrmName" runat="server" data-col="a.InstrmCode" data-value="h_instrmCode" data-label="设备名称" />
                        <asp:HiddenField ID="h_instrmCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_InstrmName" runat="server" TargetControlID="txt_instrmName" HiddenFieldID="h_instrmCode">select top 10 InstrmCode, InstrmName from instrm_Dict where InstrmName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by InstrmCode</cc1:AutoCompleteExtender></td>
                    <td>统计类别</td>
                    <td><asp:DropDownList ID="ddl_statClass" runat="server" data-col="e.StatClass" data-label="统计类别" /></td>
                    <td>生产厂家</td>
                    <td><asp:DropDownList ID="ddl_Manuf" runat="server" data-col="e.ManufacturerID" data-label="生产厂家" /></td>
                </tr>
                <tr>
                    <td>供应商</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Manufacturer" runat="server" data-col="a.SupplierID" data-label="供应商" /></td>
                    <td>使用科室</td>
                    <td><asp:TextBox ID="TB_Conditions_SupplyDept" runat="server" data-col="a.DeptID" data-value="H_SupplyID" data-label="使用科室" />
                        <asp:HiddenField ID="H_SupplyID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_SupplyDept" runat="server" TargetControlID="TB_Conditions_SupplyDept" HiddenFieldID="H_SupplyID">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>停用结果</td>
                    <td><asp:DropDownList ID="ddl_RetireResult" runat="server" data-col="l.RetireResult" data-label="停用结果">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="1">报废</asp:ListItem>
                        <asp:ListItem Value="2">调拨</asp:ListItem>
                        <asp:ListItem Value="3">封存</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>操作员</td>
                    <td><asp:TextBox ID="txt_operater" runat="server" data-col="l.Operator" data-value="h_operaterCode" data-label="操作员" />
                        <asp:HiddenField ID="h_operaterCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="Auto_operater" runat="server" TargetControlID="txt_operater" HiddenFieldID="h_operaterCode">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>库存标志</td>
                    <td><asp:DropDownList ID="ddl_StockFlag" runat="server" data-col="a.StockFlag" data-label="库存标志">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="1">在库</asp:ListItem>
                        <asp:ListItem Value="0">已出库</asp:ListItem></asp:DropDownList></td>
                    <td>核算标志</td>
                    <td><asp:DropDownList ID="ddl_CostingFlag" runat="server" data-col="a.CostingFlag" data-label="核算标志">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="1">核算</asp:ListItem>
                        <asp:ListItem Value="0">不核算</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>质量等级</td>
                    <td><asp:DropDownList ID="ddl_QualityGrade" runat="server" data-col="a.QualityGrade" data-label="质量等级">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="1">优</asp:ListItem>
                        <asp:ListItem Value="2">良</asp:ListItem>
                        <asp:ListItem Value="3">合格</asp:ListItem>
                        <asp:ListItem Value="4">不合格</asp:ListItem></asp:DropDownList></td>
                    <td>设备状态</td>
                    <td><asp:DropDownList ID="ddlInstrmStatus" runat="server" data-col="a.InstrmStatus" data-label="设备状态">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="1">在用</asp:ListItem>
                        <asp:ListItem Value="2">维修</asp:ListItem>
                        <asp:ListItem Value="3">停用</asp:ListItem></asp:DropDownList></td>
                    <td>ABC分类</td>
                    <td><asp:DropDownList ID="ddl_ABCClacc" runat="server" data-col="a.ABCClass" data-label="ABC分类">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="A">A</asp:ListItem>
                        <asp:ListItem Value="B">B</asp:ListItem>
                        <asp:ListItem Value="C">C</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>贵重标志</td>
                    <td><asp:DropDownList ID="ddl_ValuedFlag" runat="server" data-col="a.ValuedFlag" data-label="贵重标志">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="1">贵重</asp:ListItem>
                        <asp:ListItem Value="0">一般</asp:ListItem></asp:DropDownList></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="INSTRMCLASS">设备类别</option>
                <option value="INSTRMNAME">设备名称</option>
                <option value="STATCLASS">统计类别</option>
                <option value="MANUFACTURER">生产厂家</option>
                <option value="SUPPLIER">供应商</option>
                <option value="DEPT">使用科室</option>
                <option value="DATE">停用日期</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="DEPT">使用科室</option>
                <option value="INSTRMCLASS">设备类别</option>
                <option value="STATCLASS">统计类别</option>
                <option value="MANUFACTURER">生产厂家</option>
                <option value="SUPPLIER">供应商</option>
                <option value="DATE">停用日期</option>
            </select>
        </fieldset>
        <fieldset>
            <legend>保存的统计</legend>
            统计 <asp:DropDownList ID="DDL_SItemID" runat="server" data-stat="Presets" />
            名称 <asp:TextBox ID="TB_SItemID" runat="server" data-stat="SItemID" />
            标题 <asp:TextBox ID="TB_STitle" runat="server" data-stat="Stitle" />
            <input type="button" value="保存" onclick="Stat.save()" />
            <input type="button" value="修改" onclick="Stat.update()" />
            <input type="button" value="删除" onclick="Stat.remove()" />
        </fieldset>
        <input type="button" value="统计" onclick="Stat.run()" />
        <asp:HiddenField ID="Hidden_HospitalID" runat="server" />
        <asp:HiddenField ID="Hidden_SubSysId" runat="server" />
        <asp:HiddenField ID="Hidden_SStatID" runat="server" />
        <asp:HiddenField ID="Hidden_CurrentDeptID" runat="server" />
    </div>
    </form>
</body>
</html>
