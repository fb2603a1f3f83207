<%@ Page Language="C#" Inherits="Stat.Stat_FeeType" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>选择费别</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <asp:CheckBoxList ID="ck_FeeType" runat="server" RepeatLayout="Flow" RepeatDirection="Vertical" />
    <asp:HiddenField ID="hid_FeeType" runat="server" />
    <p><input type="button" value="确定" onclick="FeeType.ok()" /> <input type="button" value="取消" onclick="window.close()" /></p>
    </form>
    <script>
        // 把勾选的费别交给打开本页的收费统计页（FeeTypePicked），关闭本页
        var FeeType = {
            ok: function () {
                var list = Array.prototype.map.call(document.querySelectorAll('#ck_FeeType input:checked'), function (c) {
                    return document.querySelector('label[for="' + c.id + '"]').textContent;
                });
                if (window.opener && window.opener.FeeTypePicked) window.opener.FeeTypePicked(list);
                window.close();
            }
        };
    </script>
</body>
</html>
