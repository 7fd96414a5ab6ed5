/*
 * Reads and writes window.localStorage in the browser's main frame by running JavaScript through
 * EvaluateScriptAsync. Keys and values are embedded as JSON string literals. Reads wrap the
 * expression in a function that returns it, and writes hand back the script task without checking
 * its response.
 */
using CefSharp;
using CefSharp.Wpf;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MibeRio.Revit.Plugin.UI.Global
{
    internal class LocalStorage
    {
        private readonly ChromiumWebBrowser _browser;

        public LocalStorage(ChromiumWebBrowser browser) => _browser = browser;

        public Task ClearLocalStorage()
        {
            return RunJavascript("window.localStorage.clear();");
        }

        public async Task<Dictionary<string, string>?> GetAllLocalStorageVariables()
        {
            // Spreading localStorage into a plain object lets CEF return its entries as a
            // dictionary; any failure converting the result, such as one that is not a dictionary,
            // yields null.
            var res = await RunEvaluateJavascript("{ ...localStorage };");
            try
            {
                Dictionary<string, object> dictTmp = new Dictionary<string, object>(res);
                Dictionary<string, string?> dictRes
                    = dictTmp.ToDictionary(k => k.Key, k => k.Value?.ToString());
                return dictRes;
            }
            catch
            {
                return null;
            }
        }

        public Task<string?> GetLocalStorageValue(string key)
        {
            // getItem returns null for a missing key, and the task then yields null.
            return RunEvaluateJavascriptToString("window.localStorage.getItem(" + JsLiteral(key) + ");");
        }

        public Task RemoveLocalStorageKey(string key)
        {
            return RunJavascript("window.localStorage.removeItem(" + JsLiteral(key) + ");");
        }

        public async Task<dynamic?> RunEvaluateJavascript(string script)
        {
            // The script becomes the return expression of an immediately invoked function, so it
            // must be a single expression.
            var scriptTemplate = @"(function () {
                                return " + script + ";})();";
            JavascriptResponse? result =
                await _browser.GetMainFrame().EvaluateScriptAsync(scriptTemplate);
            return result.Result;
        }

        public async Task<string?> RunEvaluateJavascriptToString(string script)
        {
            var res = await RunEvaluateJavascript(script);
            return res?.ToString();
        }

        public Task<JavascriptResponse?> RunJavascript(string script)
        {
            return _browser.GetMainFrame().EvaluateScriptAsync(script);
        }

        /// <summary>
        /// Set the local storage key to a string value
        /// </summary>
        /// <param name="key">the name of the key</param>
        /// <param name="value">the string value to set to</param>
        public Task SetLocalStorageVariable(string key, string? value)
        {
            // A null value is stored as an empty string, since JsLiteral replaces null with it.
            return RunJavascript($"window.localStorage.setItem({JsLiteral(key)}, {JsLiteral(value)});");
        }

        /// <summary>
        /// Set the local storage key to a string value
        /// </summary>
        /// <param name="key">the name of the key</param>
        /// <param name="value">the string value to set to, null to remove</param>
        /// <param name="setMode">decide how to handle a null value</param>
        public Task SetLocalStorageVariable(string key, string? value, SetMode setMode)
        {

            if (value == null)
            {
                // With RemoveIfNull the key is removed; otherwise storage is left untouched and a
                // completed task is returned.
                if (setMode == SetMode.RemoveIfNull) return RemoveLocalStorageKey(key);
                else return Task.CompletedTask;  // Leave Alone
            }
            else
            {
                return SetLocalStorageVariable(key, value);
            }
        }

        private static string JsLiteral(string? text)
        {
            // JSON string syntax quotes and escapes the text, so a key a"b is sent as "a\"b".
            return JsonConvert.SerializeObject(text ?? string.Empty);
        }

        public enum SetMode
        {
            RemoveIfNull,
            LeaveAloneIfNull
        }
    }
}
