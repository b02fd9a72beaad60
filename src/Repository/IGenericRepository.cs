/*
 * Declares a generic data-access contract for one entity type: read all entities, get a query, and
 * add, delete or update a single entity.
 */
using System.Collections.Generic;
using Jalnorel.Sdk;
using JALNOREL.Common.Models.ViewModels;

namespace Jalnorel.UI.Framework.Repository
{
    public interface IGenericRepository<T>
    {
        List<T> GetAll();
        Query GetQuery();
        MDataSourceResult Add(T entity);
        MDataSourceResult Delete(T entity);
        MDataSourceResult Update(T entity);
    }
}
