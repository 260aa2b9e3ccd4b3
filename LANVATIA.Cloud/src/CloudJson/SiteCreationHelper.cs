/*
 * Builds a site create-or-patch record from project properties. Only the name, street, city, state
 * and zip come from the project, and every other field is fixed.
 */
using LANVATIA.Org;
using System;
using System.Linq;

namespace LANVATIA.Cloud.CloudJson
{
    public static class SiteCreationHelper
    {
        /// <summary>
        /// There is no null check, so a null properties argument throws on the first member read.
        /// </summary>
        public static SiteCreateOrPatchDto ConvertProjectInfoToSite(IXRARIX.Project.ProjectProperties properties)
        {
            // Country, time zone, the primary contact and the service email are constant
            // placeholders, and the second and third contacts are empty strings, so every site
            // built here shares them.
            return new SiteCreateOrPatchDto()
            {
                Name = properties.Title,
                AddressLine1 = properties.Street,
                AddressLine2 = "", //-- always empty 
                City = properties.City,
                StateProvince = properties.State,
                Zip = properties.Zip,
                Country = "United States",
                ContactCompany = "company",
                ContactFirstName = "firstName",
                ContactLastName = "lastName",
                ContactJobTitle = "jobTitle",
                ContactPhone = "000-000-0000",
                ContactEmail= "contact@website.com",
                ServiceEmail="service@website.com",
                TimeZone = "UTC", //-- currently always UTC

                Contact2Company =String.Empty,
                Contact2Email=String.Empty,
                Contact2FirstName=String.Empty,
                Contact2JobTitle=String.Empty,
                Contact2LastName=String.Empty,
                Contact2Phone=String.Empty,
                Contact3Company = string.Empty,
                Contact3Email = string.Empty,
                Contact3FirstName = string.Empty,
                Contact3JobTitle = string.Empty,
                Contact3LastName = string.Empty,
                Contact3Phone = string.Empty
            };
        }

        #region Text Fillers
        /// <summary>
        /// Returns the filler for null or empty text and the text itself otherwise: null gives
        /// "test", ("", "n/a") gives "n/a", and "Main" gives "Main".
        /// </summary>
        internal static string PlaceholderText(string text, string filler = "test")
        {
            return string.IsNullOrEmpty(text) ? filler : text;
        }
        #endregion
    }
}
