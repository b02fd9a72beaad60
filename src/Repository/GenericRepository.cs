/*
 * Base class for repositories that map one model type to a data list named after that type. Each
 * operation builds a command from TalnovioObject using typeof(T).Name. It then compares the entity
 * with another instance through CommonHelper.PropertyToChangeDictionary and turns the reported
 * entries into columns or filters. Subclasses build on GetQuery to add their own filters.
 */
using System.Collections.Generic;
using System.Linq;
using JALNOREL.Common.Helper;
using JALNOREL.Common.Models.ViewModels;
using Jalnorel.Sdk;

namespace Jalnorel.UI.Framework.Repository
{
    public abstract class GenericRepository<T> : IGenericRepository<T> where T : new()
    {
        public virtual List<T> GetAll()
        {
            return GetQuery().ToList<T>();
        }

        public virtual Query GetQuery()
        {
            return TalnovioObject.Query(typeof(T).Name);
        }

        public virtual MDataSourceResult Add(T entity)
        {
            return this.Add<T>(entity);
        }

        /// <summary>
        /// Only properties reported as Modified against a freshly constructed K are written.
        /// CreatedBy and UpdatedBy set the command's user instead of becoming a column.
        /// </summary>
        public virtual MDataSourceResult Add<K>(K entity) where K : new()
        {
            var insert = TalnovioObject.Insert(typeof(K).Name);
        
            var editEntity = new K();
            var propertyChanged = CommonHelper.PropertyToChangeDictionary(editEntity, entity);
            
            foreach (var item in propertyChanged.Modified)
            {
                if (item.Key == "CreatedBy" || item.Key == "UpdatedBy")
                {
                    insert = insert.User(item.Value.ToString());
                    continue;
                }
                insert = insert.Column(item.Key, item.Value);
            }

            return insert.Execute();
        }

        public virtual MDataSourceResult Delete(T entity)
        {
            var del = TalnovioObject.Delete(typeof(T).Name);
            var editEntity = new T();
            var propertyChanged = CommonHelper.PropertyToChangeDictionary(editEntity, entity);
            // Folds every Modified property into a Where condition, so the deleted row must match
            // all of them.
            del = propertyChanged.Modified.Aggregate(del, (current, o) => current.Where(o.Key, o.Value));
            return del.Execute();
        }

        public MDataSourceResult Update(T entity)
        {
            // Requires a ContentId property. Without one, GetProperty returns null and the
            // GetValue call throws.
            object contentId = entity.GetType().GetProperty("ContentId").GetValue(entity, null);
            T editEntity = default(T);

            if (contentId != null)
            {
                editEntity = TalnovioObject.Query(typeof(T).Name).Where("ContentId", contentId).ToList<T>().FirstOrDefault();
            }

            // Falls back to the Id property only when ContentId is null. If neither lookup finds a
            // row, the exception below is thrown.
            if (contentId == null)
            {
                object localId = entity.GetType().GetProperty("Id").GetValue(entity, null);
                editEntity = TalnovioObject.Query(typeof(T).Name).Where("Id", localId).ToList<T>().FirstOrDefault();
            }

            if (editEntity == null)
            {
                throw new JALNOREL.Common.Exceptions.JalnorelException(
                    "Update entity içerisinde ContentId veya Id olmak zorundadır");
            }

            // Here the stored row is the baseline. Modified holds changed values, which become SET
            // columns, and UnModified holds equal values, which become Where filters.
            var propertyChanged = CommonHelper.PropertyToChangeDictionary(editEntity, entity);

            var update = TalnovioObject.Update(typeof(T).Name);

            foreach (var item in propertyChanged.Modified)
            {
                // Id and ContentId find the row; one left unset (an update by Id or by ContentId)
                // is not written over it.
                if (item.Key == "Id" || item.Key == "ContentId") continue;
                if (item.Key == "CreatedBy" || item.Key == "UpdatedBy" || item.Key == "User")
                {
                    // These keys both set the command's user and are also written as columns,
                    // because unlike Add there is no continue here.
                    update.User(item.Value.ToString());
                }
                update.Column(item.Key, item.Value);
            }


            foreach (var item in propertyChanged.UnModified)
            {
                update.Where(item.Key, item.Value);
            }

            return update.Execute();
        }
        

        
        public MDataSourceResult Execution(JSonObject jSonObject)
        {
            return TalnovioObject.Exec(jSonObject);
        }
    }
}
