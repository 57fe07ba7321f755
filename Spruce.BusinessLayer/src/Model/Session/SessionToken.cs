namespace Spruce.BusinessLayer.Model.Session
{
    /// <summary>
    /// The web service's token for the signed-in tester, with the tester's id read from it.
    /// </summary>
    public class SessionToken
    {
        public string Token { get; set; }

        public string UserId { get; set; }

        public bool IsAgreementConfirmed { get; set; }

        public string AgreementUrl { get; set; }

        public override string ToString()
        {
            return UserId;
        }
    }
}
