/*
 * Fluent builder that turns typed filter conditions into one query-string key and value. Property
 * on an IQueriable<T> resolves a member to its JSON name and starts a FilterProperty with a fresh
 * FilterQueryCollection. Each operator method appends a FilterQuery to that shared collection and
 * returns it. And and Or append a prefix-only placeholder that the next condition fills in, and
 * Property on a collection swaps the current property while keeping the collection. Compile folds
 * the list into a key such as name[=]&age[>] plus the values in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend
{
  public static class QueryBuilder
  {
    /// <summary>
    /// Operator tokens written inside the brackets of the compiled key. _AND and _OR are instead
    /// stored as prefixes that join one condition to the previous one.
    /// </summary>
    private const string _LIKE = "%";
    private const string _EQUAL = "=";
    private const string _UNEQUAL = "!=";
    private const string _GREATER_THAN = ">";
    private const string _LESS_THAN = "<";
    private const string _GREATER_OR_EQUAL = ">=";
    private const string _LESS_OR_EQUAL = "<=";
    private const string _IS_NULL = "?";
    private const string _IS_NOT_NULL = "!?";
    private const string _IN_ARRAY = ",";
    private const string _AND = "&";
    private const string _OR = "|";

    public static IFilterProperty<T> Property<T, TP>(this IQueriable<T> obj, Expression<Func<T, TP>> property)
    {
      // transform the passed property lambda expression into a MemberExpression
      if (!(property.Body is MemberExpression memberExpr))
        throw new ArgumentException($"You must pass a lambda of the form: '() => Class.Property' or '() => object.Property'");

      // The JsonProperty name wins over the member name, so x => x.ClientId on ApiClientDto yields
      // client_id; a member without the attribute keeps its C# name.
      var memberName = (memberExpr.Member.GetCustomAttributes(typeof(JsonPropertyAttribute), true).FirstOrDefault() as JsonPropertyAttribute)?.PropertyName ?? memberExpr.Member.Name;
      // No collection is passed, so FilterProperty creates a new one and each call here starts an
      // independent filter.
      return new FilterProperty<T>(memberName, obj);
    }

    public static IFilterProperty<T> Property<T, TP>(this IFilterQueryCollection<T> collection, Expression<Func<T, TP>> property)
    {
      // transform the passed property lambda expression into a MemberExpression
      if (!(property.Body is MemberExpression memberExpr))
        throw new ArgumentException($"You must pass a lambda of the form: '() => Class.Property' or '() => object.Property'");

      string memberName = (memberExpr.Member.GetCustomAttributes(typeof(JsonPropertyAttribute), true).FirstOrDefault() as JsonPropertyAttribute)?.PropertyName ?? memberExpr.Member.Name;
      // The queriable is taken from the current property so the new property points at the same
      // source; passing the collection keeps all earlier conditions.
      IQueriable<T> obj = collection.Property.SourceObject;
      collection.UpdateProperty(new FilterProperty<T>(memberName, obj, collection));
      return collection.Property;
    }

    public static IFilterProperty<T> Property<T>(this IFilterQueryCollection<T> collection, string property) 
    {
      // The string is used as given, with no JsonProperty lookup.
      string memberName = property;
      IQueriable<T> obj = collection.Property.SourceObject;
      collection.UpdateProperty(new FilterProperty<T>(memberName, obj, collection));
      return collection.Property;
    }

    /// <summary>
    /// Each operator has two overloads. This one, called after Property, uses the chosen property.
    /// The collection overload reuses collection.Property, so Property(x =&gt;
    /// x.Name).EqualTo("a").Or().EqualTo("b") filters on name twice.
    /// </summary>
    public static IFilterQueryCollection<T> Like<T>(this IFilterProperty<T> prop, object value)
    {
      FilterQuery q = new FilterQuery(prop.PropertyName, _LIKE, value);
      prop.Collection.AddQuery(q);
      return prop.Collection;
    }

    public static IFilterQueryCollection<T> Like<T>(this IFilterQueryCollection<T> col, object value)
    {
      FilterQuery q = new FilterQuery(col.Property.PropertyName, _LIKE, value);
      col.AddQuery(q);
      return col;
    }

    public static IFilterQueryCollection<T> EqualTo<T>(this IFilterProperty<T> prop, object value)
    {
      FilterQuery q = new FilterQuery(prop.PropertyName, _EQUAL, value);
      prop.Collection.AddQuery(q);
      return prop.Collection;
    }

    public static IFilterQueryCollection<T> EqualTo<T>(this IFilterQueryCollection<T> col, object value)
    {
      FilterQuery q = new FilterQuery(col.Property.PropertyName, _EQUAL, value);
      col.AddQuery(q);
      return col;
    }

    public static IFilterQueryCollection<T> UnequalTo<T>(this IFilterProperty<T> prop, object value)
    {
      FilterQuery q = new FilterQuery(prop.PropertyName, _UNEQUAL, value);
      prop.Collection.AddQuery(q);
      return prop.Collection;
    }

    public static IFilterQueryCollection<T> UnequalTo<T>(this IFilterQueryCollection<T> col, object value)
    {
      FilterQuery q = new FilterQuery(col.Property.PropertyName, _UNEQUAL, value);
      col.AddQuery(q);
      return col;
    }

    public static IFilterQueryCollection<T> GreaterThan<T>(this IFilterProperty<T> prop, object value)
    {
      FilterQuery q = new FilterQuery(prop.PropertyName, _GREATER_THAN, value);
      prop.Collection.AddQuery(q);
      return prop.Collection;
    }

    public static IFilterQueryCollection<T> GreaterThan<T>(this IFilterQueryCollection<T> col, object value)
    {
      FilterQuery q = new FilterQuery(col.Property.PropertyName, _GREATER_THAN, value);
      col.AddQuery(q);
      return col;
    }

    public static IFilterQueryCollection<T> LessThan<T>(this IFilterProperty<T> prop, object value)
    {
      FilterQuery q = new FilterQuery(prop.PropertyName, _LESS_THAN, value);
      prop.Collection.AddQuery(q);
      return prop.Collection;
    }

    public static IFilterQueryCollection<T> LessThan<T>(this IFilterQueryCollection<T> col, object value)
    {
      FilterQuery q = new FilterQuery(col.Property.PropertyName, _LESS_THAN, value);
      col.AddQuery(q);
      return col;
    }

    public static IFilterQueryCollection<T> GreaterOrEqualTo<T>(this IFilterProperty<T> prop, object value)
    {
      FilterQuery q = new FilterQuery(prop.PropertyName, _GREATER_OR_EQUAL, value);
      prop.Collection.AddQuery(q);
      return prop.Collection;
    }

    public static IFilterQueryCollection<T> GreaterOrEqualTo<T>(this IFilterQueryCollection<T> col, object value)
    {
      FilterQuery q = new FilterQuery(col.Property.PropertyName, _GREATER_OR_EQUAL, value);
      col.AddQuery(q);
      return col;
    }

    public static IFilterQueryCollection<T> LessOrEqualTo<T>(this IFilterProperty<T> prop, object value)
    {
      FilterQuery q = new FilterQuery(prop.PropertyName, _LESS_OR_EQUAL, value);
      prop.Collection.AddQuery(q);
      return prop.Collection;
    }

    public static IFilterQueryCollection<T> LessOrEqualTo<T>(this IFilterQueryCollection<T> col, object value)
    {
      FilterQuery q = new FilterQuery(col.Property.PropertyName, _LESS_OR_EQUAL, value);
      col.AddQuery(q);
      return col;
    }

    /// <summary>
    /// Null checks store a null value; IsComplete ignores Value, so the query still counts as
    /// complete.
    /// </summary>
    public static IFilterQueryCollection<T> IsNull<T>(this IFilterProperty<T> prop)
    {
      FilterQuery q = new FilterQuery(prop.PropertyName, _IS_NULL, null);
      prop.Collection.AddQuery(q);
      return prop.Collection;
    }

    public static IFilterQueryCollection<T> IsNull<T>(this IFilterQueryCollection<T> col)
    {
      FilterQuery q = new FilterQuery(col.Property.PropertyName, _IS_NULL, null);
      col.AddQuery(q);
      return col;
    }

    public static IFilterQueryCollection<T> IsNotNull<T>(this IFilterProperty<T> prop)
    {
      FilterQuery q = new FilterQuery(prop.PropertyName, _IS_NOT_NULL, null);
      prop.Collection.AddQuery(q);
      return prop.Collection;
    }

    public static IFilterQueryCollection<T> IsNotNull<T>(this IFilterQueryCollection<T> col)
    {
      FilterQuery q = new FilterQuery(col.Property.PropertyName, _IS_NOT_NULL, null);
      col.AddQuery(q);
      return col;
    }

    /// <summary>
    /// The sequence itself becomes the value, stored as given, so Compile places it in the value
    /// list as one element.
    /// </summary>
    public static IFilterQueryCollection<T> InArray<T, TP>(this IFilterProperty<T> prop, IEnumerable<TP> value)
    {
      FilterQuery q = new FilterQuery(prop.PropertyName, _IN_ARRAY, value);
      prop.Collection.AddQuery(q);
      return prop.Collection;
    }

    public static IFilterQueryCollection<T> InArray<T, TP>(this IFilterQueryCollection<T> col, IEnumerable<TP> value)
    {
      FilterQuery q = new FilterQuery(col.Property.PropertyName, _IN_ARRAY, value);
      col.AddQuery(q);
      return col;
    }

    public static IFilterQueryCollection<T> And<T>(this IFilterQueryCollection<T> col)
    {
      // FilterQuery(_AND) has a prefix but no property or operator, so it stays incomplete until
      // the next operator merges its condition into it.
      col.AddQuery(new FilterQuery(_AND));
      return col;
    }

    public static IFilterQueryCollection<T> Or<T>(this IFilterQueryCollection<T> col)
    {
      col.AddQuery(new FilterQuery(_OR));
      return col;
    }
  }

  internal class FilterProperty<T> : IFilterProperty<T>
  {
    public string PropertyName { get; }

    public IFilterQueryCollection<T> Collection { get; }

    public IQueriable<T> SourceObject { get; }

    /// <summary>
    /// Without a collection, the property creates one that points back to it, making this property
    /// the collection's current one.
    /// </summary>
    public FilterProperty(string name, IQueriable<T> sourceObj, IFilterQueryCollection<T> collection = null)
    {
      this.PropertyName = name;
      this.SourceObject = sourceObj;
      if (collection != null)
        this.Collection = collection;
      else
        this.Collection = new FilterQueryCollection<T>(this);
    }
  }

  internal class FilterQuery : IFilterQuery
  {
    public string Prefix { get; private set; }

    public string PropertyName { get; private set; }

    public string Operator { get; private set; }

    public object Value{ get; private set; }

    /// <summary>
    /// Prefix-only form, used for And/Or placeholders and for the blank entry that AddQuery fills.
    /// </summary>
    public FilterQuery(string prefix = "")
    {
      this.Prefix = prefix;
    }

    public FilterQuery(string key, string op, object value)
    {
      this.Prefix = "";
      this.PropertyName = key;
      this.Operator = op;
      this.Value = value;
    }

    /// <summary>
    /// Keeps this query's prefix, so a pending &amp; or | survives when the following condition is
    /// merged in.
    /// </summary>
    public void SoftMerge(IFilterQuery q)
    {
      this.PropertyName = q.PropertyName;
      this.Operator = q.Operator;
      this.Value = q.Value;
    }

    /// <summary>
    /// Also copies the prefix. Merging an incomplete And/Or query into a blank entry therefore
    /// gives a new incomplete placeholder carrying that joiner.
    /// </summary>
    public void HardMerge(IFilterQuery q)
    {
      this.SoftMerge(q);
      this.Prefix = q.Prefix;
    }

    /// <summary>
    /// Complete means both property name and operator are set; Value is not checked.
    /// </summary>
    public bool IsComplete()
    {
      bool ret = true;
      if (string.IsNullOrEmpty(this.PropertyName))
        ret = false;
      if (string.IsNullOrEmpty(this.Operator))
        ret = false;
      return ret;
    }

    public KeyValuePair<string, object> ToKeyValuePair()
    {
      // Formats the key as property[operator]; for example, name and = give name[=].
      return new KeyValuePair<string, object>($"{this.PropertyName}[{this.Operator}]", this.Value);
    }
  }

  internal class FilterQueryCollection<T> : IFilterQueryCollection<T>, IQueryCollection
  {
    public IFilterProperty<T> Property { get; private set; }

    public List<FilterQuery> Collection { get; set; }

    public FilterQueryCollection(IFilterProperty<T>prop)
    {
      this.Collection = new List<FilterQuery>();
      this.Property = prop;
    }

    public void UpdateProperty(IFilterProperty<T> property)
    {
      this.Property = property;
    }

    /// <summary>
    /// Merges an incoming condition into a trailing incomplete placeholder, or otherwise copies it
    /// into a new entry. The caller's FilterQuery object is therefore never stored itself.
    /// </summary>
    public void AddQuery(IFilterQuery query)
    {
      var q = new FilterQuery("");
      if (this.Collection.Count > 0)
      {
        var last = this.Collection.Last();
        
        if (!last.IsComplete())
        {
          q = last;
          q.SoftMerge(query);
        }
        else
          q.HardMerge(query);
      }
      else
      {
        q.HardMerge(query);
      }

      // Contains compares references because FilterQuery does not override Equals, so this only
      // stops the reused last entry from being added a second time.
      if (!this.Collection.Contains(q))
        this.Collection.Add(q);
    }

    public KeyValuePair<string, object> Compile()
    {
      // With no conditions the result is default(KeyValuePair), with a null key and a null value.
      if (this.Collection.Count == 0)
        return new KeyValuePair<string, object>();

      List<object> values = new List<object>();
      var pair = this.Collection.First().ToKeyValuePair();
      string key = pair.Key;
      values.Add(pair.Value);

      for (int i = 1; i < this.Collection.Count; i++)
      {
        var prevBuilder = this.Collection[i-1];
        var currBuilder = this.Collection[i];

        // For consecutive conditions on the same property, the closing bracket is removed and
        // prefix plus operator are appended inside it, so name[%] followed by | with = becomes
        // name[%|=].
        if (prevBuilder.PropertyName == currBuilder.PropertyName)
          key = key.Substring(0, key.Length-1) + currBuilder.Prefix + currBuilder.Operator + "]";
        else
        {
          var p = currBuilder.ToKeyValuePair();
          // A different property appends the prefix and a full new key; for example, name[=] then
          // & with age[>] gives name[=]&age[>].
          key += currBuilder.Prefix + p.Key;
        }
        
        values.Add(currBuilder.Value);
      }

      // A single condition returns its bare value; two or more return the ordered list, for
      // example (name[%|=], [a, b]).
      return new KeyValuePair<string, object>(key, (values.Count == 1) ? values[0] : values);
    }
  }
}
