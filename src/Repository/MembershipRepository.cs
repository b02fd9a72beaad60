/*
 * Member account access for any model implementing IMembership, built on GenericRepository. Login
 * compares the stored Password against an md5 hash made by FormsAuthentication, and lookups use
 * GetQuery filters. Insert and the form-based Update build JSonObject commands against the
 * Membership list and send them through Execution. Insert first checks email, username, twitterid
 * and facebookid for duplicates, and returns every clash as an alert without writing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using JALNOREL.Common.Constans;
using System.Web.Security;
using JALNOREL.Common.Models.DbModels;

using System.Text.RegularExpressions;
using JALNOREL.Common.Models.ViewModels;
using JALNOREL.Common.Result;

using Newtonsoft.Json;
using JALNOREL.Common;
using JALNOREL.Common.Json;


using Jalnorel.Sdk;

namespace Jalnorel.UI.Framework.Repository
{
    public class MembershipRepository<T> : GenericRepository<T>, IMembershipRepository<T> where T : class, IMembership,new()
    {
        /// <summary>
        /// The password is hashed before comparing, so the store must hold the same md5 form. Both
        /// queries always run. A match by Email wins over one by UserName, and if neither matches,
        /// null is returned.
        /// </summary>
        public T Select(string userName, string password)
        {
            string hashPassword = FormsAuthentication.HashPasswordForStoringInConfigFile(password, "md5");
            T byEmail = GetQuery().Where("Email", userName).Where("Password", hashPassword).FirstOrDefault<T>();
            T byUserName = GetQuery().Where("UserName", userName).Where("Password", hashPassword).FirstOrDefault<T>();

            if (byEmail != null)
            {
                return byEmail;
            }
            else if (byUserName != null)
            {
                return byUserName;
            }

            return default(T);

        }

        


        public T Select(Guid contentId)
        {
            return GetQuery().Where("ContentId", contentId).FirstOrDefault<T>();
        }


        public T Select(string mailAddress)
        {
            return GetQuery().Where("Email", mailAddress).FirstOrDefault<T>();
        }

        public string SelectWithAllColumns(string contentId)
        {
            JSonObject jsonObject = new JSonObject();

            jsonObject.Action = ActionType.List;
            jsonObject.Lists.Add(new List("Membership"));
            jsonObject.Filters.Add(new Filter("ContentId", Operator.Equal, contentId));

            MDataSourceResult result = this.Execution(jsonObject);
            // Only the first result table is used. Results must hold at least one table, or the
            // indexing throws.
            System.Data.DataTable outputDataset = result.Results[0];

            // Optional columns are removed only when present. Id below is removed unconditionally
            // and must exist, because DataColumnCollection.Remove throws for a missing name.
            if (outputDataset.Columns.Contains("SiteLanguageId"))
                outputDataset.Columns.Remove("SiteLanguageId");

            if (outputDataset.Columns.Contains("Title"))
                outputDataset.Columns.Remove("Title");

            if (outputDataset.Columns.Contains("CreatedBy"))
                outputDataset.Columns.Remove("CreatedBy");

            if (outputDataset.Columns.Contains("CreateDate"))
                outputDataset.Columns.Remove("CreateDate");

            if (outputDataset.Columns.Contains("UpdatedBy"))
                outputDataset.Columns.Remove("UpdatedBy");

            if (outputDataset.Columns.Contains("Slug"))
                outputDataset.Columns.Remove("Slug");

            if (outputDataset.Columns.Contains("Password"))
                outputDataset.Columns.Remove("Password");

            outputDataset.Columns.Remove("Id");

            // Exactly one row is serialized as a single JSON object through DataRowConverter. Zero
            // or several rows are serialized as a JSON array of the whole table.
            if (outputDataset.Rows.Count == 1)
            {
                return JsonConvert.SerializeObject(outputDataset.Rows[0], Formatting.None, new DataRowConverter());
            }
            return JsonConvert.SerializeObject(outputDataset, Formatting.None);
        }


        /// <summary>
        /// Only Facebook and Twitter map to an id column. Any other provider returns null without
        /// querying.
        /// </summary>
        public T Select(JALNOREL.Common.Models.Enumeration.SocialProvider provider, string code)
        {
            switch (provider)
            {
                case JALNOREL.Common.Models.Enumeration.SocialProvider.Facebook:
                    return GetQuery().Where("FacebookId", code).FirstOrDefault<T>();
                case JALNOREL.Common.Models.Enumeration.SocialProvider.Twitter:
                    return GetQuery().Where("TwitterId", code).FirstOrDefault<T>();
                default:
                    return default(T);
            }
        }

        /// <summary>
        /// Fetches only the Id column and reports whether any row has this email. Insert uses this
        /// and the three checks below to reject duplicates.
        /// </summary>
        public bool EmailExists(string email)
        {
            return GetQuery().Column("Id").Where("email", email).Any();


        }


        public bool UsernameExists(string username)
        {
            return GetQuery().Column("Id").Where("username", username).Any();
        }

        public bool TwitterIdExits(string twitterId)
        {
            return GetQuery().Column("Id").Where("twitterid", twitterId).Any();
        }


        public bool FacebookIdExits(string facebookId)
        {
            return GetQuery().Column("Id").Where("facebookid", facebookId).Any();
        }

        /// <summary>
        /// Delegates to GenericRepository.Update, which needs ContentId or Id set on the member to
        /// locate the row.
        /// </summary>
        public OperationResult UpdateMember(T membership)
        {
            return this.Update(membership).ToOperationResult();
        }

        bool IsValidMd5(string s)
        {
            return Regex.IsMatch(s, "[0-9a-f]{32}", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Looks the member up first, so a missing ContentId gives an unsuccessful result with an
        /// alert instead of a delete. The row is then read again and passed to the base Delete,
        /// which matches on its Modified properties.
        /// </summary>
        public OperationResult Delete(Guid contentId)
        {
            OperationResult returnValue = new OperationResult(ResultType.Successful);
            T member = Select(contentId);
            if (member == null)
            {
                returnValue.Alerts.Add(new Alert("Üye bulunamadı"));
                returnValue.ResultType = ResultType.Unsuccessful;
                return returnValue;
            }

            var entity = GetQuery().Where("ContentId", contentId).FirstOrDefault<T>();
            return this.Delete(entity).ToOperationResult();
        }


        /// <summary>
        /// Form keys are compared exactly and case-sensitively, so an entry keyed Email instead of
        /// email is never checked.
        /// </summary>
        public OperationResult Insert(List<KeyValue> formValues)
        {
            OperationResult returnValue = new OperationResult(ResultType.Successful);
            KeyValue email = formValues.FirstOrDefault(i => i.Key == "email");
            if (email != null)
            {
                if (this.EmailExists(email.Value))
                {
                    returnValue.Alerts.Add(new Alert("Mail adresi kullanılıyor"));
                    returnValue.ResultType = ResultType.Unsuccessful;
                }
            }

            KeyValue username = formValues.FirstOrDefault(i => i.Key == "username");
            if (username != null)
            {
                if (this.UsernameExists(username.Value))
                {
                    returnValue.Alerts.Add(new Alert("Kullanıcı adı kullanılıyor"));
                    returnValue.ResultType = ResultType.Unsuccessful;
                }
            }

            KeyValue twitterId = formValues.FirstOrDefault(i => i.Key == "twitterid");
            if (twitterId != null)
            {
                if (this.TwitterIdExits(twitterId.Value))
                {
                    returnValue.Alerts.Add(new Alert("TwitterId kullanılıyor"));
                    returnValue.ResultType = ResultType.Unsuccessful;
                }
            }

            KeyValue facebookId = formValues.FirstOrDefault(i => i.Key == "facebookid");
            if (facebookId != null)
            {
                if (this.FacebookIdExits(facebookId.Value))
                {
                    returnValue.Alerts.Add(new Alert("FacebookId kullanılıyor"));
                    returnValue.ResultType = ResultType.Unsuccessful;
                }
            }

            // All four checks run before this point, so one call reports every clash. For example,
            // a used email and a used username produce two alerts.
            if (returnValue.ResultType == ResultType.Unsuccessful)
            {
                return returnValue;
            }


            JSonObject jsonObject = new JSonObject();
            jsonObject.Lists.Add(new List("Membership"));

            jsonObject.Action = ActionType.Add;
            // Every form value becomes a column as it stands, including keys not checked above.
            foreach (var item in formValues)
            {
                jsonObject.Columns.Add(new Column(item.Key, item.Key, item.Value));
            }

            // When no title is given, one is derived. Username beats email because it is assigned
            // last: email x with username y gives title y. With neither, the title is empty.
            if (jsonObject.Columns.All(i => i.Name != "title"))
            {
                string title = string.Empty;
                var emailColumn = jsonObject.Columns.FirstOrDefault(i => i.Name == "email");
                if (emailColumn != null)
                {
                    title = emailColumn.Value.ToString();
                }

                var usernameColumn = jsonObject.Columns.FirstOrDefault(i => i.Name == "username");
                if (usernameColumn != null)
                {
                    title = usernameColumn.Value.ToString();
                }

                jsonObject.Columns.Add(new Column("title", "title", title));
            }


            MDataSourceResult dataResult = this.Execution(jsonObject);

            return dataResult.ToOperationResult();
        }

        /// <summary>
        /// Writes every form value as a column on rows with this ContentId. Unlike Insert, it runs
        /// no duplicate checks.
        /// </summary>
        public OperationResult Update(List<KeyValue> formValues, Guid contentId)
        {
            JSonObject jsonObject = new JSonObject();
            jsonObject.Lists.Add(new List("Membership"));

            jsonObject.Action = ActionType.Update;
            foreach (var item in formValues)
            {
                jsonObject.Columns.Add(new Column(item.Key, item.Key, item.Value));
            }
            jsonObject.Filters.Add(new Filter("ContentId", Operator.Equal, contentId));

            MDataSourceResult dataResult = this.Execution(jsonObject);

            return dataResult.ToOperationResult();
        }

    }
}
