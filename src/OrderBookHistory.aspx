<%@ Page Language="C#" Inherits="OrderBookHistory" Title="Order Book History" %>
<%@ Register TagPrefix="uc" TagName="PopupHeader" Src="~/UserControls/PopupHeader.ascx" %>
<%@ Register TagPrefix="uc" TagName="FTReportGridUC" Src="~/FTReportGridUC.ascx" %>
<%@ Register TagPrefix="ft" Namespace="FTWebControl" Assembly="OrderBookHistory" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Order Book History</title>
</head>
<body>
    <form id="frmOrderHistory" runat="server">
        <asp:HiddenField ID="hdnOrderBookHistoryDays" runat="server" />
        <uc:PopupHeader ID="PopupHeader1" runat="server" />
        <table>
            <tr>
                <td><ft:FTWebLabel ID="FTWebLabel6" runat="server" Text="Exchange" /></td>
                <td><asp:DropDownList ID="cmbExchange" runat="server" /></td>
                <td><ft:FTWebLabel ID="FTWebLabel1" runat="server" Text="From Date" /></td>
                <td><input type="text" id="txtFromDate" runat="server" /></td>
                <td><ft:FTWebLabel ID="FTWebLabel2" runat="server" Text="To Date" /></td>
                <td><input type="text" id="txtToDate" runat="server" /></td>
            </tr>
            <tr>
                <td><ft:FTWebLabel ID="FTWebLabel3" runat="server" Text="Product Type" /></td>
                <td><asp:DropDownList ID="cmbProductType" runat="server" /></td>
                <td><ft:FTWebLabel ID="FTWebLabel4" runat="server" Text="Symbol" /></td>
                <td><asp:TextBox ID="txtSymbol" runat="server" /></td>
                <td id="dvSOR" runat="server"><ft:FTWebCheckBox ID="chkSOR" runat="server" Text="SOR" /></td>
                <td><ft:FTWebButton ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" /></td>
            </tr>
        </table>
        <uc:FTReportGridUC ID="FTReportGridUC1" runat="server" />
    </form>
</body>
</html>
