/*
 * Exception types for model, trim and JSON import errors; all but the JSON one carry no data, so
 * the type alone tells the caller what failed.
 */
using System;

namespace UseCases.Exceptions
{
    public class DeleteLastModelException : Exception
    {
        public DeleteLastModelException()
        {
        }
    }

    public class InvalidModelSlotException : Exception
    {
        public InvalidModelSlotException()
        {
        }
    }

    class InvalidTrimClickPercentCombinationException : Exception
    {
    }

    public class InvalidTrimSettingsCombinationException : Exception
    {
   
    }

    public class JsonParsingException : Exception
    {
        /// <summary>
        /// A snapshot copied from the list at construction, so later changes to that list do not
        /// reach the message.
        /// </summary>
        public string[] Errors;
        public string ModelName;
        public JsonParsingException(string name, System.Collections.Generic.List<string> list)
        {
            Errors = list.ToArray();
            ModelName = name;
        }

        /// <summary>
        /// Builds a header naming the model, then one bulleted line per error: model "A" with
        /// errors x and y gives three lines.
        /// </summary>
        public override string Message
        {
            get
            {
                var output = new System.Text.StringBuilder();
                output.AppendLine("JsonParsingExeption: Model = " + ModelName);
                foreach (var err in Errors)
                {
                    output.AppendLine("* " + err);
                }
                return output.ToString();
            }
        }
    }

    public class MisMatchedModelsException : Exception
    {
        public MisMatchedModelsException()
        {
        }
    }

    public class ModelNotFoundException : Exception
    {
        public ModelNotFoundException()
        {
        }
    }

    class TrimSetupConfigurationNotSpecifiedException : Exception
    {
    }

    class TrimSetupInvokerNotSpecifiedException : Exception
    {
    }
}
