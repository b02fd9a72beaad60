// Stand-in for JALNOREL.Common (Models.ViewModels), the maker's common library: the data-side view models, written from how src uses them.
using System;
using System.Collections.Generic;
using System.Data;
using JALNOREL.Common.Constans;
using JALNOREL.Common.Result;

namespace JALNOREL.Common.Models.ViewModels
{
    /// <summary>
    /// What the data server answers: a code and message, named output values ("Id", "ContentId",
    /// "AffectedRows") and the tables of a listing.
    /// </summary>
    public class MDataSourceResult
    {
        public MDataSourceResult()
        {
            OutParameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            Results = new List<DataTable>();
        }

        public ResultCode ResultCode { get; set; }

        public string ResultMessage { get; set; }

        public Dictionary<string, object> OutParameters { get; set; }

        public List<DataTable> Results { get; set; }
    }

    /// <summary>
    /// A command for the data server written as data: an action on the table of the first List,
    /// with Filters choosing rows and Columns carrying values.
    /// </summary>
    public class JSonObject
    {
        public JSonObject()
        {
            Lists = new List<List>();
            Filters = new List<Filter>();
            Columns = new List<Column>();
        }

        public ActionType Action { get; set; }

        public List<List> Lists { get; set; }

        public List<Filter> Filters { get; set; }

        public List<Column> Columns { get; set; }
    }

    /// <summary>
    /// A table named in a JSonObject.
    /// </summary>
    public class List
    {
        public List(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    public class Filter
    {
        public Filter(string name, Operator @operator, object value)
        {
            Name = name;
            Operator = @operator;
            Value = value;
        }

        public string Name { get; set; }

        public Operator Operator { get; set; }

        public object Value { get; set; }
    }

    public class Column
    {
        public Column(string name, string alias, object value)
        {
            Name = name;
            Alias = alias;
            Value = value;
        }

        public string Name { get; set; }

        public string Alias { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// A page of the site (table "Page"). A top-level page (no ParentPageId) is a site, and its
    /// FullPath is the domain. LayoutName and TemplateFolder name the page's layout template under
    /// Templates/.
    /// </summary>
    public class PageViewModel
    {
        public int Id { get; set; }

        public Guid ContentId { get; set; }

        public string Title { get; set; }

        public string PartialPath { get; set; }

        public string FullPath { get; set; }

        public string RouteValue { get; set; }

        public bool IsParametrized { get; set; }

        public bool IsActive { get; set; }

        public int? ParentPageId { get; set; }

        public int SiteLanguageId { get; set; }

        public SiteLanguageViewModel SiteLanguage { get; set; }

        public string LayoutName { get; set; }

        public string TemplateFolder { get; set; }
    }

    /// <summary>
    /// A language of the site (table "SiteLanguage"), found by its Slug ("tr", "en").
    /// </summary>
    public class SiteLanguageViewModel
    {
        public int Id { get; set; }

        public Guid ContentId { get; set; }

        public string Title { get; set; }

        public string Slug { get; set; }

        public bool IsActive { get; set; }

        public bool IsOutputCacheActive { get; set; }
    }

    /// <summary>
    /// A plugin placed on a page (table "PagePlugin"): which plugin action renders in which layout
    /// position, in what order.
    /// </summary>
    public class PagePluginViewModel
    {
        public int Id { get; set; }

        public int PageId { get; set; }

        public string PluginName { get; set; }

        public string Controller { get; set; }

        public string Action { get; set; }

        public string UniqId { get; set; }

        public int Order { get; set; }

        public string LayoutPositionName { get; set; }

        public int OutputCacheDuration { get; set; }

        public bool IsOutputCacheParametrized { get; set; }

        public bool SkipError { get; set; }

        public object RouteValue { get; set; }
    }

    /// <summary>
    /// A property value of a page plugin (table "PagePluginProperty", by PagePluginId).
    /// </summary>
    public class PagePluginPropertyViewModel
    {
        public int PagePluginId { get; set; }

        public string Key { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string Value { get; set; }

        public string StringValue { get; set; }
    }
}
