namespace VisualControls.VisualServices {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="VisualServices.ServiceSoap")]
    public interface ServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/StartApplicationSession", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        sessionResponse StartApplicationSession(sessionBody session, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/StartApplicationSession", ReplyAction="*")]
        System.Threading.Tasks.Task<sessionResponse> StartApplicationSessionAsync(sessionBody session, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EndApplicationSession", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void EndApplicationSession(int sessionID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/EndApplicationSession", ReplyAction="*")]
        System.Threading.Tasks.Task EndApplicationSessionAsync(int sessionID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendApplicationError", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        errorResponse SendApplicationError(errorBody error, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendApplicationError", ReplyAction="*")]
        System.Threading.Tasks.Task<errorResponse> SendApplicationErrorAsync(errorBody error, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendApplicationLog", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int SendApplicationLog(logBody log, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendApplicationLog", ReplyAction="*")]
        System.Threading.Tasks.Task<int> SendApplicationLogAsync(logBody log, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/NewProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int NewProject(projectBody project, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/NewProject", ReplyAction="*")]
        System.Threading.Tasks.Task<int> NewProjectAsync(projectBody project, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateProject", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int UpdateProject(projectBody project, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateProject", ReplyAction="*")]
        System.Threading.Tasks.Task<int> UpdateProjectAsync(projectBody project, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateProjectSession", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        projectSessionResponse UpdateProjectSession(projectSessionBody projectSession, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateProjectSession", ReplyAction="*")]
        System.Threading.Tasks.Task<projectSessionResponse> UpdateProjectSessionAsync(projectSessionBody projectSession, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetEncContent", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetEncContent(string cmd, string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetEncContent", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetEncContentAsync(string cmd, string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/usupload", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string usupload(string fileName, string content, int LicDetID, string fileDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/usupload", ReplyAction="*")]
        System.Threading.Tasks.Task<string> usuploadAsync(string fileName, string content, int LicDetID, string fileDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/history", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string history(string content);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/history", ReplyAction="*")]
        System.Threading.Tasks.Task<string> historyAsync(string content);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UploadUserPhotometricFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UploadUserPhotometricFileResponse UploadUserPhotometricFile(UploadUserPhotometricFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UploadUserPhotometricFile", ReplyAction="*")]
        System.Threading.Tasks.Task<UploadUserPhotometricFileResponse> UploadUserPhotometricFileAsync(UploadUserPhotometricFileRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum sessionStatus {
        
        Invalid,
        
        OK,
        
        Waiting,
        
        InUse,
        
        Expired,
        
        Denied,
        
        NoConnection,
        
        NotFound,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum severities {
        low,
        
        meduim,
        
        hi,
    }
}
