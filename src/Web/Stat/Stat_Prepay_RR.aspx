<%@ Page Language="C#" Inherits="Web.Stat.Stat_Prepay_RR" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>预交金收退统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Prepay_RR" data-show="Stat_Prepay_RR_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2" data-sitem="<%= SItemID %>">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>医院</td>
                    <td><asp:DropDownList ID="DDL_HospitalID" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DDL_HospitalID_SelectedIndexChanged" /></td>
                    <td><select data-setcol="TB_StartDate|TB_StopDate">
                        <option value="p.FeeDate">交款日期</option>
                        <option value="p.CheckoutDate">结账日期</option>
                    </select></td>
                    <td><asp:TextBox ID="TB_StartDate" runat="server" data-col="p.FeeDate" data-op=">=" data-label="开始日期" />
                        至 <asp:TextBox ID="TB_StopDate" runat="server" data-col="p.FeeDate" data-op="<=" data-label="结束日期" /></td>
                </tr>
                <tr>
                    <td>统计内容</td>
                    <td colspan="3"><asp:CheckBox ID="RB_Conditions_Prepay" runat="server" Text="交退费" Checked="true" onclick="Prepay.content()" />
                        <asp:CheckBox ID="RB_Conditions_OPrepay" runat="server" Text="门诊扣款" Checked="true" onclick="Prepay.content()" />
                        <input type="hidden" id="Stat_Content" data-form="tb_Form_Stat_Content" /></td>
                </tr>
                <tr>
                    <td>费别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_FeeType" runat="server" data-col="pm.FeeType" data-label="费别" /></td>
                    <td>住院号</td>
                    <td><asp:TextBox ID="TXT_Conditions_PatientID" runat="server" data-col="p.PatientID" data-label="住院号" /></td>
                </tr>
                <tr>
                    <td>交退类型</td>
                    <td><asp:DropDownList ID="DDL_Conditions_HandleType" runat="server" data-col="p.HandleType" data-label="交退类型">
                        <asp:ListItem Value="-1">请选择</asp:ListItem><asp:ListItem>交款</asp:ListItem><asp:ListItem>退款</asp:ListItem></asp:DropDownList></td>
                    <td>操作员</td>
                    <td><asp:TextBox ID="TB_Conditions_Operator" runat="server" data-col="p.OperatorNo" data-value="H_OperatorID" data-label="操作员" />
                        <asp:HiddenField ID="H_OperatorID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_Operator" runat="server" TargetControlID="TB_Conditions_Operator" HiddenFieldID="H_OperatorID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>支付方式</td>
                    <td><asp:DropDownList ID="DDL_Conditions_PaymentType" runat="server" data-col="p.PaymentType" data-label="支付方式" /></td>
                    <td>银行</td>
                    <td><asp:TextBox ID="TXT_Conditions_Bank" runat="server" data-col="p.Bank" data-op="like" data-label="银行" /></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="OPERATOR">操作员</option>
                <option value="PAYMENTTYPE">支付方式</option>
                <option value="FEETYPE">费别</option>
                <option value="HANDLETYPE">交退类型</option>
                <option value="FEEDATE">日期</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="OPERATOR">操作员</option>
                <option value="FEETYPE">费别</option>
                <option value="FEEDATE">日期</option>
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
        <asp:HiddenField ID="HidConfigFlag" runat="server" />
    </div>
    </form>
    <script>
        // 统计内容：交退费、门诊扣款或两者（tb_Form_Stat_Content）
        var Prepay = {
            content: function () {
                document.getElementById('Stat_Content').value = (document.getElementById('RB_Conditions_Prepay').checked ? '交退费' : '')
                    + (document.getElementById('RB_Conditions_OPrepay').checked ? '门诊扣款' : '');
            }
        };
        Prepay.content();
    </script>
</body>
</html>
