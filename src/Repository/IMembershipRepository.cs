/*
 * Declares member data access: lookup by credentials, content id, email or social provider code,
 * insert and update from form values, existence checks, and delete by content id.
 */
using System;
using System.Collections.Generic;
using JALNOREL.Common;
using JALNOREL.Common.Models.Enumeration;
using JALNOREL.Common.Result;

namespace Jalnorel.UI.Framework.Repository
{
    public interface IMembershipRepository<T>
    {
        T Select(string userName, string password);
        T Select(Guid contentId);
        T Select(string email);

        /// <summary>
        /// Takes the content id as a string and returns a string, unlike the Guid-based Select
        /// overload that returns the member type.
        /// </summary>
        string SelectWithAllColumns(string contentId);



        T Select(SocialProvider provider, string code);


        OperationResult Insert(List<KeyValue> formValues);

        bool EmailExists(string email);

        bool UsernameExists(string username);

        bool TwitterIdExits(string twitterId);

        bool FacebookIdExits(string facebookId);


        OperationResult Update(List<KeyValue> formValues, Guid contentId);
        OperationResult UpdateMember(T membership);

        OperationResult Delete(Guid contentId);
    }
}
