/*
 * Writes exception details as text to a log path through ErrorHandler.SendErrorToText.
 * LogException picks the report by exception type. Each of the three ApiException types gets the
 * base report plus its ProblemDetails. An exception that wraps one of them is handled by recursing
 * on its inner exception. Anything else gets the base report alone. BaseErrorToText builds the
 * shared part: timestamp, optional project, site and entity lines, then message, source, stack
 * trace and the first inner exception.
 */
using IXRARIX.BaseDesigner.Cloud;
using System;

namespace LANVATIA.Cloud.CloudJson
{
    public static class ErrorLogging
    {
        /// <summary>
        /// Returns true only when error is itself one of the three ApiException types. A null path
        /// or null error writes nothing and returns false. A wrapped API exception is logged but
        /// still returns false, as is any other error.
        /// </summary>
        public static bool LogException(Exception error, string logsPath, Guid? id = null)
        {
            if (logsPath == null)
                return false;
            if (error == null)
                return false;

            if (error is ApiException<ProblemDetails> apiEx)
            {
                IXRARIX.Common.ErrorHandler.SendErrorToText(ErrorToText(apiEx), logsPath);
                return true;
            }
            else if (error is LANVATIA.Org.ApiException<LANVATIA.Org.ProblemDetails> orgEx)
            {
                IXRARIX.Common.ErrorHandler.SendErrorToText(ErrorToText(orgEx), logsPath);
                return true;
            }
            else if (error is LANVATIA.Projects.ApiException<LANVATIA.Projects.ProblemDetails> viewsEx)
            {
                IXRARIX.Common.ErrorHandler.SendErrorToText(ErrorToText(viewsEx), logsPath);
                return true;
            }
            else if (error.InnerException != null && (error.InnerException is ApiException<ProblemDetails> || error.InnerException is LANVATIA.Org.ApiException<LANVATIA.Org.ProblemDetails> || error.InnerException is LANVATIA.Projects.ApiException<LANVATIA.Projects.ProblemDetails>))
            {
                LogException(error.InnerException, logsPath, id);
                return false;
            }
            else
            {
                // Covers any exception that is not an API exception and does not directly wrap
                // one; this is the only branch that passes id on to the report.
                IXRARIX.Common.ErrorHandler.SendErrorToText(BaseErrorToText(error, id), logsPath);
            }
            return false;
        }
        /// <summary>
        /// Builds the text shared by every report; ex must not be null.
        /// </summary>
        static string BaseErrorToText(Exception ex, Guid? id = null)
        {
            // Doubled so the message, source and trace sections are separated by blank lines.
            string NewLine = Environment.NewLine + Environment.NewLine;

            string strMessage = ex.Message;
            string strSource = ex.Source;
            string strStackTrace = ex.StackTrace;
            string strInnerException = "";
            string strInnerStackTrace = "";

            // The null-conditional chain gives null when there is no project instance or no last
            // sync, and the matching line is then left out below.
            string projectName = IXRARIX.Project.Project.Instance?.LastSync?.SiteName;
            string siteId = IXRARIX.Project.Project.Instance?.LastSync?.SiteId.ToString();

            // Only the first inner exception is reported; deeper nested exceptions are not
            // included.
            if ((ex.InnerException != null))
            {
                strInnerException = ex.InnerException.Message;
                strInnerStackTrace = ex.InnerException.StackTrace;
            }

            // DateTime.Now gives local time, formatted by the current culture.
            string textPlustime = $"Log Written Date: {DateTime.Now.ToString() + Environment.NewLine}";
            if (!String.IsNullOrEmpty(projectName))
            {
                textPlustime += $"Project Name: {projectName + Environment.NewLine}";
            }
            if (!String.IsNullOrEmpty(siteId))
            {
                textPlustime += $"Site Id: {siteId + Environment.NewLine}";
            }
            // A null id leaves out the Entity Id line.
            if (id != null)
            {
                textPlustime += $"Entity Id: {id.ToString() + Environment.NewLine}";
            }



            // A null message, source or trace concatenates as an empty string, so every section
            // header is always written.
            textPlustime = string.Concat(textPlustime,
                                        "Error Message: ", strMessage + NewLine,
                                        "Source: ", strSource + NewLine,
                                        "Trace : ", strStackTrace + NewLine,
                                        "Inner :", strInnerException + NewLine,
                                        "Inner Trace : ", strInnerStackTrace);

            return textPlustime;
        }

        /// <summary>
        /// Adds a ProblemDetails section only when Result is non-null. Title and Detail lines are
        /// skipped when null, and each additional property becomes a "key value" line. For example,
        /// Title "Not Found" with no Detail adds "ProblemDetails:" followed by "Title: Not Found".
        /// </summary>
        static string ErrorToText(ApiException<ProblemDetails> ex, Guid? id = null)
        {
            string textPlustime = BaseErrorToText(ex, id);
            if (ex.Result != null)
            {
                textPlustime += Environment.NewLine + $"ProblemDetails:" + Environment.NewLine;
                if (ex.Result != null)
                {
                    if (ex.Result.Title != null)
                    {
                        textPlustime += $"Title: {ex.Result.Title + Environment.NewLine}";
                    }
                    if (ex.Result.Detail != null)
                    {
                        textPlustime += $"Detail: {ex.Result.Detail + Environment.NewLine}";
                    }
                }
                // A null additional-property value is written as an empty value.
                if (ex.Result.AdditionalProperties != null)
                {
                    foreach (var additionalProp in ex.Result.AdditionalProperties)
                    {
                        textPlustime += $"{additionalProp.Key} {additionalProp.Value?.ToString() + Environment.NewLine}";
                    }
                }
            }

            return textPlustime;
        }
        /// <summary>
        /// Same layout as the overload above, for the Org exception type.
        /// </summary>
        private static string ErrorToText(LANVATIA.Org.ApiException<LANVATIA.Org.ProblemDetails> ex, Guid? id = null)
        {
            string textPlustime = BaseErrorToText(ex, id);
            if (ex.Result != null)
            {
                textPlustime += Environment.NewLine + $"ProblemDetails:" + Environment.NewLine;
                if (ex.Result != null)
                {
                    if (ex.Result.Title != null)
                    {
                        textPlustime += $"Title: {ex.Result.Title + Environment.NewLine}";
                    }
                    if (ex.Result.Detail != null)
                    {
                        textPlustime += $"Detail: {ex.Result.Detail + Environment.NewLine}";
                    }
                }
                if (ex.Result.AdditionalProperties != null)
                {
                    foreach (var additionalProp in ex.Result.AdditionalProperties)
                    {
                        textPlustime += $"{additionalProp.Key} {additionalProp.Value?.ToString() + Environment.NewLine}";
                    }
                }
            }

            return textPlustime;
        }
        /// <summary>
        /// Same layout again, for the Projects exception type.
        /// </summary>
        private static string ErrorToText(LANVATIA.Projects.ApiException<LANVATIA.Projects.ProblemDetails> ex, Guid? id = null)
        {
            string textPlustime = BaseErrorToText(ex, id);
            if (ex.Result != null)
            {
                textPlustime += Environment.NewLine + $"ProblemDetails:" + Environment.NewLine;
                if (ex.Result != null)
                {
                    if (ex.Result.Title != null)
                    {
                        textPlustime += $"Title: {ex.Result.Title + Environment.NewLine}";
                    }
                    if (ex.Result.Detail != null)
                    {
                        textPlustime += $"Detail: {ex.Result.Detail + Environment.NewLine}";
                    }
                }
                if (ex.Result.AdditionalProperties != null)
                {
                    foreach (var additionalProp in ex.Result.AdditionalProperties)
                    {
                        textPlustime += $"{additionalProp.Key} {additionalProp.Value?.ToString() + Environment.NewLine}";
                    }
                }
            }

            return textPlustime;
        }
    }
}
