/*
 * Downloads a tab-separated list of known issues from a fixed URL and parses each row after the
 * header into a BugReport with a title, a link and a version number. A caller runs
 * GetLatestExistingBugs as a coroutine. It clears Issues at once, so readers see an empty list
 * until the download finishes, and Issues stays empty after a network or parsing error. The
 * build-version helpers compare a report's FixedInVersion with the running build's revision from
 * BuildStampManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExistingBugReportManager
{
    private static ExistingBugReportManager s_instance;
    public static ExistingBugReportManager Instance
    {
        get
        {
            if( s_instance == null )
            {
                s_instance = new ExistingBugReportManager();
            }
            return s_instance;
        }
    }

    const string k_baseDownloadURL = @"https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/pub?output=tsv";

    public List<BugReport> Issues = new List<BugReport>();

    public IEnumerator GetLatestExistingBugs()
    {
        Issues.Clear();

        Debug.Log("Getting existing issues");

        WWW request = new WWW( k_baseDownloadURL );
        yield return request;
        if( !string.IsNullOrEmpty( request.error ) )
        {
            Debug.LogError( "Error getting existing issues" );
            yield break;
        }

        try
        {
            // Rows are split on newline only, and GetBugReportsFromTSV treats the first element as
            // the header.
            Issues = GetBugReportsFromTSV( request.text.Split( '\n' ) );
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Issues = new List<BugReport>();
        }
    }

    const char k_splitToken = '\t';
    private List<BugReport> GetBugReportsFromTSV( string[] a_tsvText )
    {
        List<BugReport> bugReports = new List<BugReport>();

        // first line is header and doesnt need to be parsed
        if( a_tsvText.Length <= 1 )
        {
            return bugReports;
        }
        // Starts at 1 to skip the header. Columns after the third are ignored, and missing
        // trailing columns leave the BugReport defaults.
        for( int i = 1; i < a_tsvText.Length; i++ )
        {
            string[] row = a_tsvText[i].Split( k_splitToken );
            if( row.Length == 0 )
            {
                continue;
            }

            BugReport bugReport = new BugReport();
            if( row.Length >= 1 )
            {
                bugReport.Title = row[0];
            }
            if( row.Length >= 2 )
            {
                bugReport.Link = row[1];
            }
            if( row.Length >= 3 )
            {
                int version = -1;
                int.TryParse( row[2], out version );
                bugReport.FixedInVersion = version;
            }
            bugReports.Add( bugReport );
        }

        return bugReports;
    }

    /// <summary>
    /// -1 if we dont know build version. Use result to sort out issues based on FixedInVersion
    /// </summary>
    private int GetCurrentBuildVersion()
    {
        if( BuildStampManager.Instance == null || BuildStampManager.Instance.Stamp == null )
        {
            return -1;
        }
        return BuildStampManager.Instance.Stamp.SvnRevision;
    }

    private bool IsIssueValidForCurrentBuild( BugReport a_issue )
    {
        // -1 marks an issue with no fix version, which counts for every build. Example:
        // FixedInVersion 1200 with current revision 1150 returns true, and with 1200 returns
        // false. An unknown build (-1) is below any positive fix version, so it also returns true.
        if( a_issue.FixedInVersion == -1 )
        {
            return true;
        }
        if( GetCurrentBuildVersion() < a_issue.FixedInVersion )
        {
            return true;
        }
        return false;
    }
}
