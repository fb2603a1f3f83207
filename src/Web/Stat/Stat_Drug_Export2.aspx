<%@ Page Language="C#" Inherits="Web.Stat.Stat_Drug_Export2" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>药品出库统计[包含返库]</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Drug_Export2" data-show="Stat_Drug_Export_2_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2" data-sitem="<%= SItemID %>">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td colspan="6">
                        <asp:RadioButton ID="RB_Conditions_ApplyDate" runat="server" GroupName="DateType" Text="申请日期" data-column="ex.ApplyDate" data-setcol="TB_StartDate|TB_StopDate" />
                        <asp:RadioButton ID="RB_Conditions_CheckDate" runat="server" GroupName="DateType" Text="审核日期" data-column="ex.CheckDate" data-setcol="TB_StartDate|TB_StopDate" />
                        <asp:RadioButton ID="RB_Conditions_ImportDate" runat="server" GroupName="DateType" Text="出库日期" Checked="true" data-column="ex.ExportDate" data-setcol="TB_StartDate|TB_StopDate" />
                        <asp:RadioButton ID="RB_Conditions_CancelDate" runat="server" GroupName="DateType" Text="作废日期" data-column="ex.CancelDate" data-setcol="TB_StartDate|TB_StopDate" />
                        <asp:RadioButton ID="RB_Conditions_ExpireDate" runat="server" GroupName="DateType" Text="有效期" data-column="ex.ExpireDate" data-setcol="TB_StartDate|TB_StopDate" /></td>
                </tr>
                <tr>
                    <td>开始日期</td>
                    <td><asp:TextBox ID="TB_StartDate" runat="server" data-col="ex.ExportDate" data-op=">=" data-label="开始日期" /></td>
                    <td>结束日期</td>
                    <td><asp:TextBox ID="TB_StopDate" runat="server" data-col="ex.ExportDate" data-op="<=" data-label="结束日期" /></td>
                </tr>
                <tr>
                    <td>出库科室</td>
                    <td><asp:DropDownList ID="DDL_StockDept" runat="server" data-col="ex.StockDept" data-label="出库科室" /></td>
                    <td>出库类别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_ImportClass" runat="server" data-col="ex.ExportClass" data-label="出库类别"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>领药科室</td>
                    <td><asp:TextBox ID="TB_Conditions_SupplyDept" runat="server" data-col="ex.ReceiverDept" data-value="H_SupplyID" data-label="领药科室" />
                        <asp:HiddenField ID="H_SupplyID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_SupplyDept" runat="server" TargetControlID="TB_Conditions_SupplyDept" HiddenFieldID="H_SupplyID">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>领药人</td>
                    <td><asp:TextBox ID="TB_Conditions_SupplyStaff" runat="server" data-col="ex.ReceiverStaff" data-value="H_SupplyStaffID" data-label="领药人" />
                        <asp:HiddenField ID="H_SupplyStaffID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_SupplyStaff" runat="server" TargetControlID="TB_Conditions_SupplyStaff" HiddenFieldID="H_SupplyStaffID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>出库人</td>
                    <td><asp:TextBox ID="TB_Conditions_ImportOper" runat="server" data-col="ex.ExportOper" data-value="H_ImportOperID" data-label="出库人" />
                        <asp:HiddenField ID="H_ImportOperID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_ImportOper" runat="server" TargetControlID="TB_Conditions_ImportOper" HiddenFieldID="H_ImportOperID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>采购员</td>
                    <td><asp:TextBox ID="TB_Conditions_Purchaser" runat="server" data-col="ex.Purchaser" data-value="H_PurchaserID" data-label="采购员" />
                        <asp:HiddenField ID="H_PurchaserID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_Purchaser" runat="server" TargetControlID="TB_Conditions_Purchaser" HiddenFieldID="H_PurchaserID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>申请人</td>
                    <td><asp:TextBox ID="TB_Conditions_ApplyOper" runat="server" data-col="ex.ApplyOper" data-value="H_ApplyOperID" data-label="申请人" />
                        <asp:HiddenField ID="H_ApplyOperID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_ApplyOper" runat="server" TargetControlID="TB_Conditions_ApplyOper" HiddenFieldID="H_ApplyOperID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>审核人</td>
                    <td><asp:TextBox ID="TB_Conditions_CheckOper" runat="server" data-col="ex.CheckOper" data-value="H_CheckOperID" data-label="审核人" />
                        <asp:HiddenField ID="H_CheckOperID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_CheckOper" runat="server" TargetControlID="TB_Conditions_CheckOper" HiddenFieldID="H_CheckOperID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>药品名称</td>
                    <td><asp:TextBox ID="TB_Conditions_DrugName" runat="server" data-col="ex.DrugCode" data-value="H_DrugCode" data-label="药品名称" />
                        <asp:HiddenField ID="H_DrugCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_DrugName" runat="server" TargetControlID="TB_Conditions_DrugName" HiddenFieldID="H_DrugCode">select top 10 DrugCode, DrugName from drug_Dict where DrugName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DrugCode</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>药品类别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_DrugFlag" runat="server" data-col="e.DrugFlag" data-label="药品类别"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>药理分类</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Pharmacology" runat="server" data-col="e.Pharmacology" data-op="like%" data-label="药理分类"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>毒麻性质</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Toxin" runat="server" data-col="e.Toxin" data-label="毒麻性质"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>剂型</td>
                    <td><asp:DropDownList ID="DDL_Conditions_DrugForm" runat="server" data-col="e.DrugForm" data-label="剂型"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>药库/药房</td>
                    <td><asp:DropDownList ID="DDL_Conditions_StoreHouse" runat="server" data-col="ex.StoreHouse" data-label="药库/药房"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>确认</td>
                    <td><asp:DropDownList ID="DDL_Conditions_ConfirmationFlag" runat="server" data-col="ex.ConfirmationFlag" data-label="确认"><asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>皮试</td>
                    <td><asp:DropDownList ID="DDL_Conditions_SkinTestFlag" runat="server" data-col="drug_Info.SkinTestFlag" data-label="皮试"><asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList></td>
                    <td>基本药物</td>
                    <td><asp:DropDownList ID="DDL_Essentialflag" runat="server" data-col="isnull(drug_Info.Essentialflag,'0')" data-label="基本药物" /></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="DRUGCLASS">药品类别</option>
                <option value="DRUGNAME">药品名称</option>
                <option value="RECEIVERDEPT">领药单位</option>
                <option value="EXPORTCLASS">出库类别</option>
                <option value="STOCKDEPT">出库科室</option>
                <option value="STOREHOUSE">药库/药房</option>
                <option value="RECEIVERSTAFF">领药人</option>
                <option value="PHARMACOLOGY">药理分类</option>
                <option value="TOXIN">毒麻性质</option>
                <option value="DRUGFORM">剂型</option>
                <option value="MANUFACTURER">生产厂家</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="STOCKDEPT">出库科室</option>
                <option value="EXPORTCLASS">出库类别</option>
                <option value="RECEIVERDEPT">领药单位</option>
                <option value="DRUGCLASS">药品类别</option>
                <option value="STOREHOUSE">药库/药房</option>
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
        <asp:HiddenField ID="HidConfigFlag" runat="server" />
    </div>
    </form>
</body>
</html>
