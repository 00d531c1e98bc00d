/*
 * Files issues in a GitLab project and builds the Markdown text for an issue's description.
 * PostIssue sends the Issue as a POST body to the issues endpoint of the project named by its
 * ProjectId. It hands the raw HTTP status code back without judging success. FormatDescription
 * gathers the user's comment, the user's name, mail and domain from IAppSettings, the device
 * details and the log report into one string. The two methods don't call each other.
 */
using System;
using Cirrious.CrossCore;
using ObvaTec.Common.Model;
using ObvaTec.Common.Portable.Services.NetServices;

namespace ObvaTec.Common.Services.NetServices
{
    public class GitLabService : ServiceBase, IGitLabService
    {
        const string API_KEY = "YOUR_GITLAB_PRIVATE_TOKEN";

        public void PostIssue(Issue issue, Action<int> callback)
        {
            var request = BuildPostRequest(string.Empty, string.Empty, issue);
            // GitLab's API reads the PRIVATE-TOKEN header to authenticate the request.
            request.AddHeader("PRIVATE-TOKEN", API_KEY);
            var url = string.Format(AppStart.Host("https://gitlab.example") + "/api/v3/projects/{0}/issues", issue.ProjectId);
            var client = BuildClient(url);
            client.ExecuteAsync(request,
                response =>
                {
                    callback(response.StatusCode);
                });
        }

        public string FormatDescription(LogReport logReport, DeviceInfo deviceInfo)
        {
            var appSettings = Mvx.GetSingleton<IAppSettings>();

            var desc = string.Empty;

            // Each section is a "## ... ##" heading followed by a fenced code block.
            // Environment.NewLine separates the sections, while the fences themselves use "\n". A
            // null field is formatted as empty text inside its block.
            desc +=
                    "## User comment: ##" + Environment.NewLine +
                    string.Format("```\n {0} \n```", logReport.UserComment) +
                    Environment.NewLine +
                    "## User: ##" + Environment.NewLine +
                    string.Format("```\n {0} \n {1} \n```", appSettings.FullName, appSettings.UserMail) +
                    Environment.NewLine +
                    "## Domain: ##" + Environment.NewLine +
                    string.Format("```\n {0} \n```", appSettings.DomainName) +
                    Environment.NewLine +
                    "## Device detail: ##" + Environment.NewLine +
                    string.Format("```\n {0} \n```", deviceInfo.ToString()) +
                    Environment.NewLine +
                    "## Flags: ##" + Environment.NewLine +
                    string.Format("```\n {0} \n```", logReport.Flags) +
                    Environment.NewLine +
                    "## Log info: ##" + Environment.NewLine +
                    string.Format("```\n {0} \n```", logReport.Log);
            return desc;
        }
    }
}
