<%@ Page Language="C#" Inherits="Web.Stat.Stat_Cost_Settle" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>病人费用结算统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Cost_Settle" data-show="Stat_Cost_Settle_Show.aspx" data-prefix="Txt_Form_" data-text="TxtCon" data-update="U1">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td><select data-setcol="Txt_StartDate|Txt_StopDate">
                        <option value="s.SettleDate">结算日期</option>
                        <option value="s.CheckoutDate">结账日期</option>
                    </select></td>
                    <td><asp:TextBox ID="Txt_StartDate" runat="server" data-col="s.SettleDate" data-op=">=" data-label="开始日期" /></td>
                    <td>至</td>
                    <td><asp:TextBox ID="Txt_StopDate" runat="server" data-col="s.SettleDate" data-op="<=" data-label="结束日期" /></td>
                    <td>费别</td>
                    <td><asp:DropDownList ID="DDL_FeeType" runat="server" data-col="pm.FeeType" data-label="费别" /></td>
                </tr>
                <tr>
                    <td>病人</td>
                    <td><asp:TextBox ID="Txt_PatientID" runat="server" data-col="s.PatientID" data-value="Hidden_PatientID" data-label="病人" />
                        <asp:HiddenField ID="Hidden_PatientID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PatientID" runat="server" TargetControlID="Txt_PatientID" HiddenFieldID="Hidden_PatientID">select top 10 PatientID, Name from Pat_Master_Info where Name like '%" + TextValue + "%' or PatientID like '%" + TextValue + "%' order by PatientID</cc1:AutoCompleteExtender></td>
                    <td>收款员</td>
                    <td><asp:TextBox ID="Txt_OperatorNo" runat="server" data-col="s.OperatorNo" data-value="Hidden_OperatorNo" data-label="收款员" />
                        <asp:HiddenField ID="Hidden_OperatorNo" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_OperatorNo" runat="server" TargetControlID="Txt_OperatorNo" HiddenFieldID="Hidden_OperatorNo">select top 10 WorkerID, Name from G_B_Worker where OperatorType='B1' and (Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%') order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>结算方式</td>
                    <td><asp:DropDownList ID="DDL_G_B_payment_type" runat="server" data-col="sp.PaymentType" data-label="结算方式" /></td>
                </tr>
                <tr>
                    <td>病案费用分类</td>
                    <td><asp:TextBox ID="Txt_MRFeeClass" runat="server" data-col="price_list.MRFeeClass" data-value="Hidden_MRFeeClass" data-label="病案费用分类" />
                        <asp:HiddenField ID="Hidden_MRFeeClass" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_MRFeeClass" runat="server" TargetControlID="Txt_MRFeeClass" HiddenFieldID="Hidden_MRFeeClass">select distinct top 10 MRFeeClass, MRFeeClass from price_list where MRFeeClass like '%" + TextValue + "%' order by MRFeeClass</cc1:AutoCompleteExtender></td>
                    <td>会计科目</td>
                    <td><asp:TextBox ID="Txt_AccountantClass" runat="server" data-col="price_list.AccountantClass" data-value="Hidden_AccountantClass" data-label="会计科目" />
                        <asp:HiddenField ID="Hidden_AccountantClass" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_AccountantClass" runat="server" TargetControlID="Txt_AccountantClass" HiddenFieldID="Hidden_AccountantClass">select distinct top 10 AccountantClass, AccountantClass from price_list where AccountantClass like '%" + TextValue + "%' order by AccountantClass</cc1:AutoCompleteExtender></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="FEETYPE">费别</option>
                <option value="PATIENT">病人</option>
                <option value="OPERATOR">收款员</option>
                <option value="PRICECLASS">收费类别</option>
                <option value="MRFEECLASS">病案费用分类</option>
                <option value="ACCOUNTANTCLASS">会计科目</option>
                <option value="SETTLEDATE">结算日期</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="FEETYPE">费别</option>
                <option value="OPERATOR">收款员</option>
                <option value="MRFEECLASS">病案费用分类</option>
                <option value="ACCOUNTANTCLASS">会计科目</option>
                <option value="SETTLEDATE">结算日期</option>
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
        <asp:TextBox ID="Txt_HospitalID" runat="server" style="display:none" />
        <asp:HiddenField ID="Hidden_HospitalID" runat="server" />
        <asp:HiddenField ID="Hidden_SubSysId" runat="server" />
        <asp:HiddenField ID="Hidden_SStatID" runat="server" />
    </div>
    </form>
</body>
</html>
