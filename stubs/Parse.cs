// Stand-in for the Parse cloud back end (the game's server): each cloud function is answered from a
// JSON file of function name to answer, named by the setting PARSE_ANSWERS_FILE (default: the
// cloud.json beside the program). A function with no answer faults the task, as a server error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
    public static class ParseCloud
    {
        public static string AnswersFile = Environment.GetEnvironmentVariable("PARSE_ANSWERS_FILE")
            ?? Path.Combine(AppContext.BaseDirectory, "cloud.json");

        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            JToken answer;
            if (!JObject.Parse(File.ReadAllText(AnswersFile)).TryGetValue(name, out answer))
            {
                return Task.FromException<T>(new InvalidOperationException("The server has no cloud function " + name));
            }
            return Task.FromResult(answer.ToObject<T>());
        }
    }
}
