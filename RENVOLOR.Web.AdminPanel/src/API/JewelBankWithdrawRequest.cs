/*
 * Credentials, jewel key and quantity to withdraw; OperationId defaults to null.
 */
namespace RENVOLOR.Web.AdminPanel.API
{
    public sealed record JewelBankWithdrawRequest(
        string LoginName,
        string Password,
        string JewelKey,
        int Quantity,
        Guid? OperationId = null);
}
