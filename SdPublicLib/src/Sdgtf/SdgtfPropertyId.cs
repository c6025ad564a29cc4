/*
 * Produces the key for one sdgTF element. It is the type prefix plus the serial assigned at
 * numbering time, unless an explicit override value has been set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.Misc;
using System;
using System.Linq;
using System.Text;

namespace ElviDex.Public.Sdgtf
{
  internal class SdgtfPropertyId : ISdgtfPropertyId
  {
    private object overriddenValue = null;

    #region Constructors

    public SdgtfPropertyId(string type)
    {
      Type = type;
    }

    #endregion

    #region Methods

    public void Override(object value)
    {
      // Passing null removes the override, and Value goes back to the generated form.
      this.overriddenValue = value;
    }

    #endregion

    #region Properties

    private string Type { get; set; }
    public object Value
    {
      get
      {
        if (overriddenValue != null)
        {
          return this.overriddenValue;
        }
        else
        {
          // With type "accessor" and serial 3, this returns "accessor_3". Before any numbering,
          // the serial is 0.
          return new StringBuilder(Type).Append("_").Append(Serial).ToString();
        }
      }
    }
    public int Serial { get; set; }

    #endregion
  }
}
