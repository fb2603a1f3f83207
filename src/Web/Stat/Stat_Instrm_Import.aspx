<%@ Page Language="C#" Inherits="Web.Stat.Stat_Instrm_Import" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>设备入库统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Instrm_Import" data-show="Stat_Instrm_Import_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>日期类型</td>
                    <td><label><input type="radio" id="RB_Conditions_PurchaseDate" name="DateCol" value="b.PurchaseDate" data-column="b.PurchaseDate" data-setcol="TB_StartDate|TB_StopDate" />采购日期</label> <label><input type="radio" id="RB_Conditions_ApplyDate" name="DateCol" value="b.ApplyDate" data-column="b.ApplyDate" data-setcol="TB_StartDate|TB_StopDate" />申请日期</label> <label><input type="radio" id="RB_Conditions_CheckDate" name="DateCol" value="b.CheckDate" data-column="b.CheckDate" data-setcol="TB_StartDate|TB_StopDate" />审核日期</label> <label><input type="radio" id="RB_Conditions_ImportDate" name="DateCol" value="b.ImportDate" checked="checked" data-column="b.ImportDate" data-setcol="TB_StartDate|TB_StopDate" />入库日期</label> <label><input type="radio" id="RB_Conditions_CancelDate" name="DateCol" value="b.CancelDate" data-column="b.CancelDate" data-setcol="TB_StartDate|TB_StopDate" />作废日期</label></td>
                    <td>起始日期</td>
                    <td><asp:TextBox ID="TB_StartDate" runat="server" data-col="b.ImportDate" data-op=">=" data-label="起始日期" /></td>
                    <td>截止日期</td>
                    <td><asp:TextBox ID="TB_StopDate" runat="server" data-col="b.ImportDate" data-op="<=" data-label="截止日期" /></td>
                </tr>
                <tr>
                    <td>库存科室</td>
                    <td><asp:DropDownList ID="DDL_StockDept" runat="server" data-col="b.StockDept" data-label="库存科室" /></td>
                    <td>库房</td>
                    <td><asp:DropDownList ID="DDL_Conditions_StoreHouse" runat="server" data-col="b.StoreHouse" data-label="库房">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>入库类别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_ImportClass" runat="server" data-col="b.ImportClass" data-label="入库类别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>供货单位</td>
                    <td><asp:TextBox ID="TB_Conditions_SupplyDept" runat="server" data-col="b.SupplyID" data-value="H_SupplyID" data-label="供货单位" />
                        <asp:HiddenField ID="H_SupplyID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_SupplyDept" runat="server" TargetControlID="TB_Conditions_SupplyDept" HiddenFieldID="H_SupplyID">select top 10 ManufacturerID, ManufacturerName from instrm_Manufacturer where ManufacturerType='2' and (ManufacturerName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%') order by ManufacturerID</cc1:AutoCompleteExtender></td>
                    <td>供货人</td>
                    <td><asp:TextBox ID="TB_Conditions_SupplyStaff" runat="server" data-col="b.SupplyStaff" data-value="H_SupplyStaffID" data-label="供货人" />
                        <asp:HiddenField ID="H_SupplyStaffID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_SupplyStaff" runat="server" TargetControlID="TB_Conditions_SupplyStaff" HiddenFieldID="H_SupplyStaffID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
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
                    <td>入库人</td>
                    <td><asp:TextBox ID="TB_Conditions_ImportOper" runat="server" data-col="b.ImportOper" data-value="H_ImportOperID" data-label="入库人" />
                        <asp:HiddenField ID="H_ImportOperID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_ImportOper" runat="server" TargetControlID="TB_Conditions_ImportOper" HiddenFieldID="H_ImportOperID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>采购员</td>
                    <td><asp:TextBox ID="TB_Conditions_Purchaser" runat="server" data-col="b.Purchaser" data-value="H_PurchaserID" data-label="采购员" />
                        <asp:HiddenField ID="H_PurchaserID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_Purchaser" runat="server" TargetControlID="TB_Conditions_Purchaser" HiddenFieldID="H_PurchaserID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>设备类别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_DrugFlag" runat="server" data-col="e.InstrmClass" data-label="设备类别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>设备名称</td>
                    <td><asp:TextBox ID="TB_Conditions_DrugName" runat="server" data-col="b.InstrmCode" data-value="H_DrugCode" data-label="设备名称" />
                        <asp:HiddenField ID="H_DrugCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_DrugName" runat="server" TargetControlID="TB_Conditions_DrugName" HiddenFieldID="H_DrugCode">select top 10 InstrmCode, InstrmName from instrm_Dict where InstrmName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by InstrmCode</cc1:AutoCompleteExtender></td>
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
                <option value="DRUGCLASS">设备类别</option>
                <option value="DRUGNAME">设备名称</option>
                <option value="MANUFACTURER">生产厂家</option>
                <option value="STOCKDEPT">库存科室</option>
                <option value="STOREHOUSE">库房</option>
                <option value="IMPORTCLASS">入库类别</option>
                <option value="SUPPLY">供货单位</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="STOCKDEPT">库存科室</option>
                <option value="STOREHOUSE">库房</option>
                <option value="IMPORTCLASS">入库类别</option>
                <option value="SUPPLY">供货单位</option>
                <option value="DRUGCLASS">设备类别</option>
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
    </div>
    </form>
</body>
</html>
