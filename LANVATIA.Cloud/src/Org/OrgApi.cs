// REST data types of the design cloud's organization API (organizations, sites, site access
// codes), with the members the cloud code uses.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace LANVATIA.Org
{
    /// <summary>
    /// StringEnumConverter makes the JSON carry the names "Temp" and "Normal", so renaming a member
    /// changes what is sent and accepted.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))] public enum AccessType { Temp, Normal }

    public class ProblemDetails
    {
        public string Type { get; set; }
        public string Title { get; set; }
        public int? Status { get; set; }
        public string Detail { get; set; }
        /// <summary>
        /// JsonExtensionData collects any body members not mapped above, so extra problem fields
        /// survive deserialization and can be read here.
        /// </summary>
        [JsonExtensionData] public IDictionary<string, object> AdditionalProperties { get; set; } = new Dictionary<string, object>();
    }

    /// <summary>An error answer of the organization API; Result is its parsed body.</summary>
    public class ApiException<TResult> : LANVATIA.Cloud.ApiException
    {
        /// <summary>
        /// Set only by the constructor; it holds the error body already parsed into TResult,
        /// alongside the raw text passed to the base class.
        /// </summary>
        public TResult Result { get; private set; }

        public ApiException(string message, int statusCode, string response, TResult result, Exception innerException = null)
            : base(message, statusCode, response, innerException)
        {
            Result = result;
        }
    }

    public class OrganizationDisplayDto
    {
        public Guid Key { get; set; }
        public string DisplayName { get; set; }
        public bool Active { get; set; }

        // Used as a dictionary key (cached hierarchies), so two copies of one organization match.
        public override bool Equals(object obj) { return obj is OrganizationDisplayDto o && o.Key == Key; }
        /// <summary>
        /// Hashing on Key alone keeps this consistent with Equals: two instances with the same Key
        /// but a different DisplayName or Active flag count as one dictionary key.
        /// </summary>
        public override int GetHashCode() { return Key.GetHashCode(); }
    }

    public class OrganizationDetailedHierarchyDisplayDto
    {
        public Guid Key { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Not nullable here, unlike ParentOrganizationKey on SiteDetailedHierarchyDisplayDto, so a
        /// missing value reads as Guid.Empty.
        /// </summary>
        public Guid ParentOrganizationKey { get; set; }
    }

    public class SiteBaseDto
    {
        public Guid Key { get; set; }
        public string Name { get; set; }
    }

    public class SiteDisplayDto : SiteBaseDto
    {
        public string AddressLine1 { get; set; }
        public string City { get; set; }
        public string StateProvince { get; set; }
        public string ContactFirstName { get; set; }
        public string ContactLastName { get; set; }
        /// <summary>
        /// A deleted site can still come back in a listing, with this flag set.
        /// </summary>
        public bool Deleted { get; set; }
    }

    public class SiteDetailedHierarchyDisplayDto : SiteBaseDto
    {
        public string Location { get; set; }
        public string ContactFirstName { get; set; }
        public string ContactLastName { get; set; }
        /// <summary>
        /// Both parent keys are nullable; a site can name an organization, a parent site, or
        /// neither.
        /// </summary>
        public Guid? ParentOrganizationKey { get; set; }
        public Guid? ParentSiteKey { get; set; }
    }

    /// <summary>The sub-sites of one site.</summary>
    public class SiteDetailedHierarchyDto : List<SiteDisplayDto> { }

    public class OrganizationDetailedHierarchyDto
    {
        public OrganizationDetailedHierarchyDisplayDto Organization { get; set; }
        /// <summary>
        /// Both child lists start empty, so a response that leaves either member out yields an
        /// empty list rather than null.
        /// </summary>
        public ICollection<OrganizationDetailedHierarchyDisplayDto> ChildOrganizations { get; set; } = new List<OrganizationDetailedHierarchyDisplayDto>();
        public ICollection<SiteDetailedHierarchyDisplayDto> ChildSites { get; set; } = new List<SiteDetailedHierarchyDisplayDto>();
    }

    public class SiteCreateOrPatchDto
    {
        public string Name { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string StateProvince { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string TimeZone { get; set; }
        public string ServiceEmail { get; set; }
        public string ContactCompany { get; set; }
        public string ContactFirstName { get; set; }
        public string ContactLastName { get; set; }
        public string ContactJobTitle { get; set; }
        public string ContactPhone { get; set; }
        public string ContactEmail { get; set; }
        public string Contact2Company { get; set; }
        public string Contact2FirstName { get; set; }
        public string Contact2LastName { get; set; }
        public string Contact2JobTitle { get; set; }
        public string Contact2Phone { get; set; }
        public string Contact2Email { get; set; }
        public string Contact3Company { get; set; }
        public string Contact3FirstName { get; set; }
        public string Contact3LastName { get; set; }
        public string Contact3JobTitle { get; set; }
        public string Contact3Phone { get; set; }
        public string Contact3Email { get; set; }
    }

    public class SiteAccessCodeBaseDto
    {
        public Guid Key { get; set; }
        /// <summary>
        /// Serialized as an ordinary JSON string; this type does not parse or validate it.
        /// </summary>
        public string QrCodeString { get; set; }
        /// <summary>
        /// A plain DateTime with no offset, unlike the DateTimeOffset values in the projects API.
        /// </summary>
        public DateTime ExpirationDate { get; set; }
        /// <summary>
        /// Serialized by name through the StringEnumConverter on AccessType.
        /// </summary>
        public AccessType AccessType { get; set; }
    }
}
