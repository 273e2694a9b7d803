/*
 * Reads named fields out of a parsed JSON object through one shared, lazily created instance,
 * returning a field as text, as a JArray or as a JObject. Each lookup catches any exception, logs
 * it with Logger.LogError and returns a fallback, "none" for text and null for the array and
 * object forms. Callers therefore check for these fallbacks rather than catching anything
 * themselves.
 */
using System;
using Newtonsoft.Json.Linq;
using CalraNor.Common.Log;

/// <summary>
/// 解释json字段分析工具
/// 用于解释本地客户端和服务器通信内容中的字段
/// 例如登陆过程中的用户名：
/// { "messageId":2,"serialNo":"xxx","userId:"张三“}其中的messageId和usreId的解释
/// </summary>

namespace CalraNor.JsonClient
{
    public class JsonContentTools
    {
        private static JsonContentTools instance = null;
        /// <summary>
        /// The instance is created on the first read of this property and reused after that.
        /// </summary>
        public static JsonContentTools Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new JsonContentTools();
                }
                return instance;
            }
        }

        private JsonContentTools()
        {
        }

        // 通过名称获取对应的字段内容
        public string GetElement(string elementName, JObject jsonObj)
        {
            // "none" is returned both when the key is absent and when the lookup throws, for
            // example when jsonObj is null.
            string jsonContent = "none";
            try
            {
                JToken element = jsonObj[elementName];
                // A missing key yields a null token, which keeps "none"; otherwise the token's
                // ToString result is returned, so objects and arrays come back as JSON text.
                jsonContent = element == null ? jsonContent : element.ToString();
            }
            catch (Exception ex)
            {
                Logger.LogError("JsonHandleTools.GetElement", "Catch an exception:" + ex.Message);
            }
            return jsonContent;
        }

        // 通过名称获取对应的数组
        public JArray GetArrayElement(string elementName, JObject jsonObj)
        {
            JArray jArray = null;
            try
            {
                // The field is turned back into text and parsed again, so a missing key (null
                // token) or a value that is not an array throws, which is logged and gives null.
                jArray = JArray.Parse(jsonObj[elementName].ToString());
            }
            catch (Exception ex)
            {
                Logger.LogError("JsonHandleTools.GetArrayElement", "Catch an exception:" + ex.Message);
                jArray = null;
            }
            
            return jArray;
        }

        // 通过名称获取对应的对象
        public JObject GetObjectElement(string elementName, JObject jsonObj)
        {
            JObject jObject = null;
            try
            {
                // Works like GetArrayElement: a missing key or a non-object value throws here and
                // the method returns null.
                jObject = JObject.Parse(jsonObj[elementName].ToString());
            }
            catch (Exception ex)
            {
                Logger.LogError("JsonHandleTools.GetObjectElement", "Catch an exception:" + ex.Message);
                jObject = null;
            }

            return jObject;
        }
    }
}
