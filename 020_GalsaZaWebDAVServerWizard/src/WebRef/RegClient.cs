using System.CodeDom.Compiler;

namespace GalsaZa.WebDAV.Server.Wizard.WebRef
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class RegClient : System.ServiceModel.ClientBase<IReg>, IReg
    {
        public RegClient()
        {
        }
        public RegClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }
        public RegClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }
        public RegClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }
        public RegClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
        {
        }
        public void GetEvaluationLicense(string eMail, string firstName, string lastName)
        {
            base.Channel.GetEvaluationLicense(eMail, firstName, lastName);
        }
    }
}
