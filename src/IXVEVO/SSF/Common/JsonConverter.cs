using System;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
 
namespace IXVEVO.SSF.Common
{
  public class JsonConverter
  {
    /// <summary>
    /// The Unix epoch, with DateTimeKind.Unspecified, so the "O" output has no offset. For example,
    /// \/Date(86400000)\/ becomes 1970-01-02T00:00:00.0000000.
    /// </summary>
    private static DateTime _baseDate = new DateTime(1970, 1, 1);

    public static string SerializeObject(object output)
    {
      // this is a "known issue" with the JSON serializer and DateTimes.
      // 
      // What this solution does is
      // we have the serializer get us a serialized object, then
      // use String formatting to correct it.
      // we also made the string formatter an "ISO 8601" JSON datetimeobj.
      // http://en.wikipedia.org/wiki/ISO_8601
      // http://www.json.org/js.html
      //
      
      return ConvertDate(new JavaScriptSerializer().Serialize(output));
    }

    private static string FormatDate(Match m)
    {
      var dateStr = m.ToString();
      // The first run of digits, with its optional minus, is the millisecond offset from the
      // epoch.
      var reg = new Regex(@"-?\d+");
      var jsonDateTimeOffset = reg.Match(dateStr);

      var newDateTime = _baseDate.AddMilliseconds(Convert.ToDouble(jsonDateTimeOffset.ToString()));
      
      dateStr = string.Format("{0:O}", newDateTime);

      return dateStr;
    }

    private static string ConvertDate(string json)
    {
      // This matches the escaped \/Date(n)\/ text exactly as the serializer writes it. The
      // surrounding quotes stay, so the result is still a JSON string.
      var reg = new Regex(@"\\\/Date\([-]?[0-9]+\)\\\/");
      json = reg.Replace(json, FormatDate);
      return json;
    }
  }
}
