using System.Collections.Generic;

namespace GarvoNix.Core.ViewModel.Utils
{
    /// <summary>
    /// The countries the pages offer, each with its states or provinces (code to name). "Other"
    /// has none: its state is typed in.
    /// </summary>
    public static class StatesUtil
    {
        public const string OtherCountry = "Other";

        public static Dictionary<string, Dictionary<string, string>> GetStatesDictionary()
        {
            return new Dictionary<string, Dictionary<string, string>>
            {
                ["United States"] = new Dictionary<string, string>
                {
                    ["AL"] = "Alabama",
                    ["AK"] = "Alaska",
                    ["AZ"] = "Arizona",
                    ["AR"] = "Arkansas",
                    ["CA"] = "California",
                    ["CO"] = "Colorado",
                    ["CT"] = "Connecticut",
                    ["DE"] = "Delaware",
                    ["DC"] = "District of Columbia",
                    ["FL"] = "Florida",
                    ["GA"] = "Georgia",
                    ["HI"] = "Hawaii",
                    ["ID"] = "Idaho",
                    ["IL"] = "Illinois",
                    ["IN"] = "Indiana",
                    ["IA"] = "Iowa",
                    ["KS"] = "Kansas",
                    ["KY"] = "Kentucky",
                    ["LA"] = "Louisiana",
                    ["ME"] = "Maine",
                    ["MD"] = "Maryland",
                    ["MA"] = "Massachusetts",
                    ["MI"] = "Michigan",
                    ["MN"] = "Minnesota",
                    ["MS"] = "Mississippi",
                    ["MO"] = "Missouri",
                    ["MT"] = "Montana",
                    ["NE"] = "Nebraska",
                    ["NV"] = "Nevada",
                    ["NH"] = "New Hampshire",
                    ["NJ"] = "New Jersey",
                    ["NM"] = "New Mexico",
                    ["NY"] = "New York",
                    ["NC"] = "North Carolina",
                    ["ND"] = "North Dakota",
                    ["OH"] = "Ohio",
                    ["OK"] = "Oklahoma",
                    ["OR"] = "Oregon",
                    ["PA"] = "Pennsylvania",
                    ["RI"] = "Rhode Island",
                    ["SC"] = "South Carolina",
                    ["SD"] = "South Dakota",
                    ["TN"] = "Tennessee",
                    ["TX"] = "Texas",
                    ["UT"] = "Utah",
                    ["VT"] = "Vermont",
                    ["VA"] = "Virginia",
                    ["WA"] = "Washington",
                    ["WV"] = "West Virginia",
                    ["WI"] = "Wisconsin",
                    ["WY"] = "Wyoming",
                },
                ["Canada"] = new Dictionary<string, string>
                {
                    ["AB"] = "Alberta",
                    ["BC"] = "British Columbia",
                    ["MB"] = "Manitoba",
                    ["NB"] = "New Brunswick",
                    ["NL"] = "Newfoundland and Labrador",
                    ["NS"] = "Nova Scotia",
                    ["NT"] = "Northwest Territories",
                    ["NU"] = "Nunavut",
                    ["ON"] = "Ontario",
                    ["PE"] = "Prince Edward Island",
                    ["QC"] = "Quebec",
                    ["SK"] = "Saskatchewan",
                    ["YT"] = "Yukon",
                },
                [OtherCountry] = new Dictionary<string, string>()
            };
        }
    }
}
