using System;
using System.Collections.Generic;
using ALTENOR.Query;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// The company's business server. Unknown session ids throw ServerException (InvalidSession);
    /// everything handed out is a copy, so changes reach the server only when saved.
    /// </summary>
    public interface IBusinessServer
    {
        /// <summary>Opens a session; returns its id, or null when the login is refused.</summary>
        byte[] Login(string dealerCode, string userName, string password, out DateTime sessionExpirationTime);

        /// <summary>
        /// The logged-in person (a PersonnelT or a Customer), the data every user gets, and the
        /// data of this user.
        /// </summary>
        void GetUserServerData(byte[] sessionId, out Person principal, out ServerData serverData, out UserServerData userServerData);

        /// <summary>The person's recent items, newest first (empty when there are none).</summary>
        RecentItemCollection GetRecentItemCollection(Guid personLogicalId);

        /// <summary>
        /// Puts newItem in front of the collection (dropping an older entry for the same item)
        /// and stores it as the recent list of the collection's person.
        /// </summary>
        void SaveRecentItemCollection(RecentItem newItem, RecentItemCollection collection);

        /// <summary>The data of a zip code, or null when the server does not know it.</summary>
        ZipCode GetZipCode(string zipCode);

        /// <summary>The latest revision of the dealer's job with this number, or null.</summary>
        Job GetJobByJobNumber(byte[] sessionId, string dealerCode, string jobNumber);

        /// <summary>One revision of the dealer's job with this number, or null.</summary>
        Job GetJobByJobNumber(byte[] sessionId, string dealerCode, string jobNumber, int revision);

        /// <summary>
        /// The latest revision of a job, or null. Without loadFileContents the file nodes come
        /// without their contents.
        /// </summary>
        Job GetJobByLogicalId(byte[] sessionId, Guid logicalId, bool loadFileContents);

        /// <summary>One revision of a job, or null.</summary>
        Job GetJobByLogicalId(byte[] sessionId, Guid logicalId, int revision);

        /// <summary>
        /// The companies of the user's part of the dealer tree (the user's company and those
        /// under it) and their sales persons.
        /// </summary>
        void GetCompanyPersonnelSummaryList(byte[] sessionId, out List<PersonSummary> salesPersons, out List<CompanySummary> childCompanies);

        /// <summary>The accounting record of a job, or null when it has none.</summary>
        object GetJobAccounting(byte[] sessionId, Guid jobLogicalId);

        /// <summary>The latest revisions of the jobs the user may see that match the parameters.</summary>
        List<JobSummary> SearchJobs(byte[] sessionId, JobSearchParameters parameters);

        /// <summary>
        /// Stores the job as a new revision, prices its quote and returns the job as stored.
        /// </summary>
        Job SaveJob(byte[] sessionId, Job job);
    }
}
