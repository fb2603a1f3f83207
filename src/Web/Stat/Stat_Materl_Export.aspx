<%@ Page Language="C#" Inherits="Web.Stat.Stat_Materl_Export" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>物资出库统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Materl_Export" data-show="Stat_Materl_Export_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>日期类型</td>
                    <td><label><input type="radio" id="RB_Conditions_ApplyDate" name="DateCol" value="b.ApplyDate" data-column="b.ApplyDate" data-setcol="TB_StartDate|TB_StopDate" />申请日期</label> <label><input type="radio" id="RB_Conditions_CheckDate" name="DateCol" value="b.CheckDate" data-column="b.CheckDate" data-setcol="TB_StartDate|TB_StopDate" />审核日期</label> <label><input type="radio" id="RB_Conditions_ExportDate" name="DateCol" value="b.ExportDate" checked="checked" data-column="b.ExportDate" data-setcol="TB_StartDate|TB_StopDate" />出库日期</label> <label><input type="radio" id="RB_Conditions_CancelDate" name="DateCol" value="b.CancelDate" data-column="b.CancelDate" data-setcol="TB_StartDate|TB_StopDate" />作废日期</label></td>
                    <td>起始日期</td>
                    <td><asp:TextBox ID="TB_StartDate" runat="server" data-col="b.ExportDate" data-op=">=" data-label="起始日期" /></td>
                    <td>截止日期</td>
                    <td><asp:TextBox ID="TB_StopDate" runat="server" data-col="b.ExportDate" data-op="<=" data-label="截止日期" /></td>
                </tr>
                <tr>
                    <td>库存科室</td>
                    <td><asp:DropDownList ID="DDL_StockDept" runat="server" data-col="b.StockDept" data-label="库存科室" /></td>
                    <td>库房</td>
                    <td><asp:DropDownList ID="DDL_Conditions_StoreHouse" runat="server" data-col="b.StoreHouse" data-label="库房">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>出库类别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_ExportClass" runat="server" data-col="b.ExportClass" data-label="出库类别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>领用科室</td>
                    <td><asp:TextBox ID="TB_Conditions_ReceiverDept" runat="server" data-col="b.ReceiverDept" data-value="H_ReceiverDept" data-label="领用科室" />
                        <asp:HiddenField ID="H_ReceiverDept" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_ReceiverDept" runat="server" TargetControlID="TB_Conditions_ReceiverDept" HiddenFieldID="H_ReceiverDept">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>领用人</td>
                    <td><asp:TextBox ID="TB_Conditions_ReceiverStaff" runat="server" data-col="b.ReceiverStaff" data-value="H_ReceiverStaffID" data-label="领用人" />
                        <asp:HiddenField ID="H_ReceiverStaffID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_ReceiverStaff" runat="server" TargetControlID="TB_Conditions_ReceiverStaff" HiddenFieldID="H_ReceiverStaffID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>申请人</td>
                    <td><asp:TextBox ID="TB_Conditions_ApplyOper" runat="server" data-col="b.ApplyOper" data-value="H_ApplyOperID" data-label="申请人" />
                        <asp:HiddenField ID="H_ApplyOperID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_ApplyOper" runat="server" TargetControlID="TB_Conditions_ApplyOper" HiddenFieldID="H_ApplyOperID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>审核人</td>
                    <td><asp:TextBox ID="TB_Conditions_CheckOper" runat="server" data-col="b.CheckOper" data-value="H_CheckOperID" data-label="审核人" />
                        <asp:HiddenField ID="H_CheckOperID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_CheckOper" runat="server" TargetControlID="TB_Conditions_CheckOper" HiddenFieldID="H_CheckOperID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>出库人</td>
                    <td><asp:TextBox ID="TB_Conditions_ExportOper" runat="server" data-col="b.ExportOper" data-value="H_ExportOperID" data-label="出库人" />
                        <asp:HiddenField ID="H_ExportOperID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_ExportOper" runat="server" TargetControlID="TB_Conditions_ExportOper" HiddenFieldID="H_ExportOperID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>采购员</td>
                    <td><asp:TextBox ID="TB_Conditions_Purchaser" runat="server" data-col="b.Purchaser" data-value="H_PurchaserID" data-label="采购员" />
                        <asp:HiddenField ID="H_PurchaserID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_Purchaser" runat="server" TargetControlID="TB_Conditions_Purchaser" HiddenFieldID="H_PurchaserID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>物资类别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_DrugFlag" runat="server" data-col="e.MaterlClass" data-label="物资类别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>物资名称</td>
                    <td><asp:TextBox ID="TB_Conditions_DrugName" runat="server" data-col="b.MaterlCode" data-value="H_DrugCode" data-label="物资名称" />
                        <asp:HiddenField ID="H_DrugCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_DrugName" runat="server" TargetControlID="TB_Conditions_DrugName" HiddenFieldID="H_DrugCode">select top 10 MaterlCode, MaterlName from materl_Dict where MaterlName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by MaterlCode</cc1:AutoCompleteExtender></td>
                    <td>生产厂家</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Manufacturer" runat="server" data-col="e.ManufacturerID" data-label="生产厂家">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>确认标志</td>
                    <td><asp:DropDownList ID="DDL_Conditions_ConfirmationFlag" runat="server" data-col="b.ConfirmationFlag" data-label="确认标志">
                        <asp:ListItem Value="">请选择</asp:ListItem>
                        <asp:ListItem Value="1">已确认</asp:ListItem>
                        <asp:ListItem Value="0">未确认</asp:ListItem></asp:DropDownList></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="DRUGCLASS">物资类别</option>
                <option value="DRUGNAME">物资名称</option>
                <option value="MANUFACTURER">生产厂家</option>
                <option value="STOCKDEPT">库存科室</option>
                <option value="STOREHOUSE">库房</option>
                <option value="EXPORTCLASS">出库类别</option>
                <option value="RECEIVERDEPT">领用科室</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="STOCKDEPT">库存科室</option>
                <option value="STOREHOUSE">库房</option>
                <option value="EXPORTCLASS">出库类别</option>
                <option value="RECEIVERDEPT">领用科室</option>
                <option value="DRUGCLASS">物资类别</option>
                <option value="MANUFACTURER">生产厂家</option>
            </select>
        </fieldset>
        <fieldset>
            <legend>保存的统计</legend>
            统计 <asp:DropDownList ID="DDL_SItemID" runat="server" data-stat="Presets"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList>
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
        <asp:TextBox ID="h_flag111" runat="server" data-form="h_flag222" style="display:none" />
    </div>
    </form>
</body>
</html>
