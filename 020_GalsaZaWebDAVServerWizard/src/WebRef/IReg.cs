namespace GalsaZa.WebDAV.Server.Wizard.WebRef
{
    /// <summary>
    /// Contract of the registration web service that RegClient calls.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName = "WebRef.IReg")]
    internal interface IReg
    {
        [System.ServiceModel.OperationContractAttribute]
        void GetEvaluationLicense(string eMail, string firstName, string lastName);
    }
}
