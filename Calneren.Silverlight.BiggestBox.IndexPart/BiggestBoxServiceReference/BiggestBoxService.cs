namespace Calneren.Silverlight.BiggestBox.IndexPart.BiggestBoxServiceReference
{
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;

    [ServiceContract(Namespace = "http://services.example/silverlightbiggestbox/Services/BiggestBoxService", ConfigurationName = "BiggestBoxServiceReference.BiggestBoxService")]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public interface BiggestBoxService
    {
        [OperationContract(AsyncPattern = true, Action = "http://services.example/silverlightbiggestbox/Services/BiggestBoxService/BiggestBoxService/CalculatePi", ReplyAction = "http://services.example/silverlightbiggestbox/Services/BiggestBoxService/BiggestBoxService/CalculatePiResponse")]
        IAsyncResult BeginCalculatePi(int digits, AsyncCallback callback, object asyncState);

        string EndCalculatePi(IAsyncResult result);
    }
}
