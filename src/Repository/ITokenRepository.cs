/*
 * Declares token storage operations: find, insert and delete a token by its string id.
 */
namespace Jalnorel.UI.Framework.Repository
{
    public interface ITokenRepository
    {
        Token Find(string tokenId);
        bool Delete(string tokenId);
        Token Insert(Token token);

    
    }
}
