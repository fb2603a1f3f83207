<%@ Page Language="C#" Inherits="Web.Stat.Stat_Instrm_Archives" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>设备档案统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Instrm_Archives" data-show="Stat_Instrm_Archives_Show.aspx" data-prefix="Txt_Form_"
        data-text="TxtCon" data-update="U1">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>日期类型</td>
                    <td><label><input type="radio" id="RBL_C_StartDate" name="DateCol" value="a.StartDate" checked="checked" data-column="a.StartDate" data-setcol="Txt_StartDate|Txt_StopDate" />启用日期</label> <label><input type="radio" id="RBL_C_ManDate" name="DateCol" value="a.ManDate" data-column="a.ManDate" data-setcol="Txt_StartDate|Txt_StopDate" />出厂日期</label> <label><input type="radio" id="RBL_C_PurchaseDate" name="DateCol" value="a.PurchaseDate" data-column="a.PurchaseDate" data-setcol="Txt_StartDate|Txt_StopDate" />购置日期</label></td>
                    <td>起始日期</td>
                    <td><asp:TextBox ID="Txt_StartDate" runat="server" data-col="a.StartDate" data-op=">=" data-label="起始日期" /></td>
                    <td>截止日期</td>
                    <td><asp:TextBox ID="Txt_StopDate" runat="server" data-col="a.StartDate" data-op="<=" data-label="截止日期" /></td>
                </tr>
                <tr>
                    <td>统计方式</td>
                    <td><span data-form="Txt_Form_DateFlag"><label><input type="radio" id="Rbl_Year" name="DateFlag" value="year" />按年</label> <label><input type="radio" id="Rbl_Month" name="DateFlag" value="month" />按月</label> <label><input type="radio" id="Rbl_Day" name="DateFlag" value="day" checked="checked" />按日</label></span></td>
                    <td>统计类型</td>
                    <td><span data-form="Txt_Form_ArchivesFlag"><label><input type="radio" id="Rbl_All" name="ArchivesFlag" value="" checked="checked" />全部</label> <label><input type="radio" id="Rbl_Instrm" name="ArchivesFlag" value="1" />设备</label> <label><input type="radio" id="Rbl_Accessory" name="ArchivesFlag" value="2" />附件</label></span></td>
                    <td>设备类别</td>
                    <td><asp:DropDownList ID="DDL_Instrm_Class" runat="server" data-col="e.InstrmClass" data-label="设备类别" /></td>
                </tr>
                <tr>
                    <td>设备名称</td>
                    <td><asp:TextBox ID="Txt_InstrumentName" runat="server" data-col="a.InstrmCode" data-value="Hidden_InstrumentCode" data-label="设备名称" />
                        <asp:HiddenField ID="Hidden_InstrumentCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="auto_InstrumentName" runat="server" TargetControlID="Txt_InstrumentName" HiddenFieldID="Hidden_InstrumentCode">select top 10 InstrmCode, InstrmName from instrm_Dict where InstrmName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by InstrmCode</cc1:AutoCompleteExtender></td>
                    <td>统计类别</td>
                    <td><asp:DropDownList ID="DDL_StatClass" runat="server" data-col="e.StatClass" data-label="统计类别" /></td>
                    <td>生产厂家</td>
                    <td><asp:TextBox ID="Txt_ManufacturerName" runat="server" data-col="e.ManufacturerID" data-value="Hidden_ManufacturerID" data-label="生产厂家" />
                        <asp:HiddenField ID="Hidden_ManufacturerID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_ManufacturerName" runat="server" TargetControlID="Txt_ManufacturerName" HiddenFieldID="Hidden_ManufacturerID">select top 10 ManufacturerID, ManufacturerName from instrm_Manufacturer where ManufacturerType='1' and (ManufacturerName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%') order by ManufacturerID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>供应商</td>
                    <td><asp:TextBox ID="Txt_AgentCode" runat="server" data-col="a.SupplierID" data-value="Hidden_AgentCode" data-label="供应商" />
                        <asp:HiddenField ID="Hidden_AgentCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_AgentCode" runat="server" TargetControlID="Txt_AgentCode" HiddenFieldID="Hidden_AgentCode">select top 10 ManufacturerID, ManufacturerName from instrm_Manufacturer where ManufacturerType='2' and (ManufacturerName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%') order by ManufacturerID</cc1:AutoCompleteExtender></td>
                    <td>使用科室</td>
                    <td><asp:TextBox ID="Txt_DeptName" runat="server" data-col="a.DeptID" data-value="Hidden_DeptID" data-label="使用科室" />
                        <asp:HiddenField ID="Hidden_DeptID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_DeptName" runat="server" TargetControlID="Txt_DeptName" HiddenFieldID="Hidden_DeptID">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>建档人</td>
                    <td><asp:TextBox ID="Txt_Operator" runat="server" data-col="a.Operator" data-value="Hidden_Operator" data-label="建档人" />
                        <asp:HiddenField ID="Hidden_Operator" runat="server" />
                        <cc1:AutoCompleteExtender ID="auto_Operator" runat="server" TargetControlID="Txt_Operator" HiddenFieldID="Hidden_Operator">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>原值不低于</td>
                    <td><asp:TextBox ID="Txt_Price" runat="server" data-col="a.Price" data-op=">=" data-label="原值不低于" /></td>
                    <td>库存标志</td>
                    <td><asp:DropDownList ID="DDL_StockFlag" runat="server" data-col="a.StockFlag" data-label="库存标志">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="1">在库</asp:ListItem>
                        <asp:ListItem Value="0">已出库</asp:ListItem></asp:DropDownList></td>
                    <td>核算标志</td>
                    <td><asp:DropDownList ID="DDL_CostingFlag" runat="server" data-col="a.CostingFlag" data-label="核算标志">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="1">核算</asp:ListItem>
                        <asp:ListItem Value="0">不核算</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>质量等级</td>
                    <td><asp:DropDownList ID="DDL_QualityGrade" runat="server" data-col="a.QualityGrade" data-label="质量等级">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="1">优</asp:ListItem>
                        <asp:ListItem Value="2">良</asp:ListItem>
                        <asp:ListItem Value="3">合格</asp:ListItem>
                        <asp:ListItem Value="4">不合格</asp:ListItem></asp:DropDownList></td>
                    <td>设备状态</td>
                    <td><asp:DropDownList ID="DDL_InstrmStatus" runat="server" data-col="a.InstrmStatus" data-label="设备状态">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="1">在用</asp:ListItem>
                        <asp:ListItem Value="2">维修</asp:ListItem>
                        <asp:ListItem Value="3">停用</asp:ListItem></asp:DropDownList></td>
                    <td>ABC分类</td>
                    <td><asp:DropDownList ID="DDL_ABCClass" runat="server" data-col="a.ABCClass" data-label="ABC分类">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="A">A</asp:ListItem>
                        <asp:ListItem Value="B">B</asp:ListItem>
                        <asp:ListItem Value="C">C</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>贵重标志</td>
                    <td><asp:DropDownList ID="DDL_ValuedFlag" runat="server" data-col="a.ValuedFlag" data-label="贵重标志">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="1">贵重</asp:ListItem>
                        <asp:ListItem Value="0">一般</asp:ListItem></asp:DropDownList></td>
                    <td>保修标志</td>
                    <td><asp:DropDownList ID="DDL_MaintainFlag" runat="server" data-col="a.MaintainFlag" data-label="保修标志">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="1">保修期内</asp:ListItem>
                        <asp:ListItem Value="0">保修期外</asp:ListItem></asp:DropDownList></td>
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
                <option value="STARTDATE">启用日期</option>
                <option value="MANDATE">出厂日期</option>
                <option value="PURCHASEDATE">购置日期</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="DEPT">使用科室</option>
                <option value="INSTRMCLASS">设备类别</option>
                <option value="STATCLASS">统计类别</option>
                <option value="MANUFACTURER">生产厂家</option>
                <option value="SUPPLIER">供应商</option>
                <option value="STARTDATE">启用日期</option>
                <option value="MANDATE">出厂日期</option>
                <option value="PURCHASEDATE">购置日期</option>
            </select>
        </fieldset>
        <fieldset>
            <legend>保存的统计</legend>
            统计 <asp:DropDownList ID="DDL_SItemID" runat="server" data-stat="Presets" />
            名称 <asp:TextBox ID="Txt_SItemID" runat="server" data-stat="SItemID" />
            标题 <asp:TextBox ID="Txt_STitle" runat="server" data-stat="Stitle" />
            <input type="button" value="保存" onclick="Stat.save()" />
            <input type="button" value="修改" onclick="Stat.update()" />
            <input type="button" value="删除" onclick="Stat.remove()" />
        </fieldset>
        <input type="button" value="统计" onclick="Stat.run()" />
        <asp:HiddenField ID="Hidden_HospitalID" runat="server" />
        <asp:HiddenField ID="Hidden_SubSysId" runat="server" />
        <asp:HiddenField ID="Hidden_SStatID" runat="server" />
        <asp:HiddenField ID="Hidden_CurrentDeptID" runat="server" />
        <asp:TextBox ID="Txt_HospitalID" runat="server" style="display:none" />
    </div>
    </form>
</body>
</html>
