/*
 * Tester record with names, email, flag and units. Company is an untyped object and roles a list
 * of untyped objects.
 */
using System.Collections.Generic;

namespace Spruce.BusinessLayer.WebsiteApi
{
    public class Tester
    {
        public object company { get; set; }
        public string id { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public bool enabled { get; set; }
        public List<object> roles { get; set; }
        public string unitOfMeasure { get; set; }
        public string email { get; set; }
    }
}
