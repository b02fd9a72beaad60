/*
 * Token storage keyed by ContentId, with find, delete and insert helpers built on
 * GenericRepository.
 */
using System.Linq;
using JALNOREL.Common.Constans;
using JALNOREL.Common.Extension;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.Sdk;

namespace Jalnorel.UI.Framework.Repository
{
    public class TokenRepository : GenericRepository<Token>, ITokenRepository
    {
        public Token Find(string tokenId)
        {
            return this.GetQuery().Where("ContentId", tokenId).FirstOrDefault<Token>();
        }

        /// <summary>
        /// Returns false both when no token has this id and when the delete does not report
        /// success, so callers cannot tell the two cases apart.
        /// </summary>
        public bool Delete(string tokenId)
        {
            var token = this.Find(tokenId);
            if (token == null)
            {
                return false;
            }

            MDataSourceResult dataResult = base.Delete(token);
            if (dataResult.ResultCode == JALNOREL.Common.Result.ResultCode.Successful)
            {
                return true;
            }

            return false;
        }

        public Token Insert(Token token)
        {
            var dataResult = base.Add<Token>(token);
            if (dataResult.ResultCode == JALNOREL.Common.Result.ResultCode.Successful)
            {
                // On success, the generated ContentId and Id from the output parameters are copied
                // onto the token. On failure, the token is returned exactly as passed in, without
                // those ids.
                token.ContentId = dataResult.OutParameters.ContentId();
                token.Id = dataResult.OutParameters.InsertedId();
            }

            return token;
        }

    }
}
