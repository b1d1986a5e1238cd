using Miberio;

#pragma warning disable 1591

namespace Miberio {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("UpdateUser3Request", Namespace="http://tempuri.org/")]
    public partial class UpdateUser3Request2 {
        
        private string tokenField;
        
        private string nicknameField;

        private string memberDOBField;
        
        private string memberSexField;
        
        private string strideField;
        
        private string heightField;
        
        private string weightField;
        
        private string useImperialField;
        
        private string heightUnitsField;
        
        private string weightUnitsField;
        
        private string stepTargetField;
        
        private string weightTargetField;
        
        private string peakFlowTargetField;
        
        private string fev1TargetField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string Nickname {
            get {
                return this.nicknameField;
            }
            set {
                this.nicknameField = value;
            }
        }

        /// <remarks/>
        public string MemberDOB {
            get {
                return this.memberDOBField;
            }
            set {
                this.memberDOBField = value;
            }
        }

        /// <remarks/>
        public string MemberSex {
            get {
                return this.memberSexField;
            }
            set {
                this.memberSexField = value;
            }
        }
        
        /// <remarks/>
        public string Stride {
            get {
                return this.strideField;
            }
            set {
                this.strideField = value;
            }
        }
        
        /// <remarks/>
        public string Height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
            }
        }
        
        /// <remarks/>
        public string Weight {
            get {
                return this.weightField;
            }
            set {
                this.weightField = value;
            }
        }
        
        /// <remarks/>
        public string UseImperial {
            get {
                return this.useImperialField;
            }
            set {
                this.useImperialField = value;
            }
        }
        
        /// <remarks/>
        public string HeightUnits {
            get {
                return this.heightUnitsField;
            }
            set {
                this.heightUnitsField = value;
            }
        }
        
        /// <remarks/>
        public string WeightUnits {
            get {
                return this.weightUnitsField;
            }
            set {
                this.weightUnitsField = value;
            }
        }
        
        /// <remarks/>
        public string StepTarget {
            get {
                return this.stepTargetField;
            }
            set {
                this.stepTargetField = value;
            }
        }
        
        /// <remarks/>
        public string WeightTarget {
            get {
                return this.weightTargetField;
            }
            set {
                this.weightTargetField = value;
            }
        }
        
        /// <remarks/>
        public string PeakFlowTarget {
            get {
                return this.peakFlowTargetField;
            }
            set {
                this.peakFlowTargetField = value;
            }
        }
        
        /// <remarks/>
        public string Fev1Target {
            get {
                return this.fev1TargetField;
            }
            set {
                this.fev1TargetField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("UpdateUser3Response", Namespace="http://tempuri.org/")]
    public partial class UpdateUser3Response2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetUserDetails3Request", Namespace="http://tempuri.org/")]
    public partial class GetUserDetails3Request2 {
        
        private string tokenField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetUserDetails3Response", Namespace="http://tempuri.org/")]
    public partial class GetUserDetails3Response2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("RegisterUserRequest", Namespace="http://tempuri.org/")]
    public partial class RegisterUserRequest2 {
        
        private string firstNameField;
        
        private string surnameField;
        
        private string nicknameField;
        
        private string memberAgeField;
        
        private string memberSexField;
        
        private string memberEmailField;
        
        private string memberPasswordField;
        
        /// <remarks/>
        public string FirstName {
            get {
                return this.firstNameField;
            }
            set {
                this.firstNameField = value;
            }
        }
        
        /// <remarks/>
        public string Surname {
            get {
                return this.surnameField;
            }
            set {
                this.surnameField = value;
            }
        }
        
        /// <remarks/>
        public string Nickname {
            get {
                return this.nicknameField;
            }
            set {
                this.nicknameField = value;
            }
        }
        
        /// <remarks/>
        public string MemberAge {
            get {
                return this.memberAgeField;
            }
            set {
                this.memberAgeField = value;
            }
        }
        
        /// <remarks/>
        public string MemberSex {
            get {
                return this.memberSexField;
            }
            set {
                this.memberSexField = value;
            }
        }
        
        /// <remarks/>
        public string MemberEmail {
            get {
                return this.memberEmailField;
            }
            set {
                this.memberEmailField = value;
            }
        }
        
        /// <remarks/>
        public string MemberPassword {
            get {
                return this.memberPasswordField;
            }
            set {
                this.memberPasswordField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("RegisterUserResponse", Namespace="http://tempuri.org/")]
    public partial class RegisterUserResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("UserEmailExistsRequest", Namespace="http://tempuri.org/")]
    public partial class UserEmailExistsRequest2 {
        
        private string emailField;
        
        /// <remarks/>
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("UserEmailExistsResponse", Namespace="http://tempuri.org/")]
    public partial class UserEmailExistsResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("ValidateIdRequest", Namespace="http://tempuri.org/")]
    public partial class ValidateIdRequest2 {
        
        private string userIDField;
        
        private string passwordField;
        
        /// <remarks/>
        public string UserID {
            get {
                return this.userIDField;
            }
            set {
                this.userIDField = value;
            }
        }
        
        /// <remarks/>
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("ValidateIdResponse", Namespace="http://tempuri.org/")]
    public partial class ValidateIdResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("ValidateUserRequest", Namespace="http://tempuri.org/")]
    public partial class ValidateUserRequest2 {
        
        private string emailField;
        
        private string passwordField;
        
        /// <remarks/>
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        /// <remarks/>
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("ValidateUserResponse", Namespace="http://tempuri.org/")]
    public partial class ValidateUserResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("UpdateDiaryRequest", Namespace="http://tempuri.org/")]
    public partial class UpdateDiaryRequest2 {
        
        private string tokenField;
        
        private string dateConsumedField;
        
        private string mealTypeField;
        
        private string mealStatusField;
        
        private string imageBASE64Field;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string DateConsumed {
            get {
                return this.dateConsumedField;
            }
            set {
                this.dateConsumedField = value;
            }
        }
        
        /// <remarks/>
        public string MealType {
            get {
                return this.mealTypeField;
            }
            set {
                this.mealTypeField = value;
            }
        }
        
        /// <remarks/>
        public string MealStatus {
            get {
                return this.mealStatusField;
            }
            set {
                this.mealStatusField = value;
            }
        }
        
        /// <remarks/>
        public string ImageBASE64 {
            get {
                return this.imageBASE64Field;
            }
            set {
                this.imageBASE64Field = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("UpdateDiaryResponse", Namespace="http://tempuri.org/")]
    public partial class UpdateDiaryResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetFoodDiaryDataDailyRequest", Namespace="http://tempuri.org/")]
    public partial class GetFoodDiaryDataDailyRequest2 {
        
        private string tokenField;
        
        private string dateConsumedField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string DateConsumed {
            get {
                return this.dateConsumedField;
            }
            set {
                this.dateConsumedField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetFoodDiaryDataDailyResponse", Namespace="http://tempuri.org/")]
    public partial class GetFoodDiaryDataDailyResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("UploadDataRequest", Namespace="http://tempuri.org/")]
    public partial class UploadDataRequest2 {
        
        private string tokenField;
        
        private string deviceTypeField;
        
        private string logDateField;
        
        private string data1Field;
        
        private string data2Field;
        
        private string data3Field;
        
        private string data4Field;
        
        private string data5Field;
        
        private string data6Field;
        
        private string rawDataField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string DeviceType {
            get {
                return this.deviceTypeField;
            }
            set {
                this.deviceTypeField = value;
            }
        }
        
        /// <remarks/>
        public string LogDate {
            get {
                return this.logDateField;
            }
            set {
                this.logDateField = value;
            }
        }
        
        /// <remarks/>
        public string Data1 {
            get {
                return this.data1Field;
            }
            set {
                this.data1Field = value;
            }
        }
        
        /// <remarks/>
        public string Data2 {
            get {
                return this.data2Field;
            }
            set {
                this.data2Field = value;
            }
        }
        
        /// <remarks/>
        public string Data3 {
            get {
                return this.data3Field;
            }
            set {
                this.data3Field = value;
            }
        }
        
        /// <remarks/>
        public string Data4 {
            get {
                return this.data4Field;
            }
            set {
                this.data4Field = value;
            }
        }
        
        /// <remarks/>
        public string Data5 {
            get {
                return this.data5Field;
            }
            set {
                this.data5Field = value;
            }
        }
        
        /// <remarks/>
        public string Data6 {
            get {
                return this.data6Field;
            }
            set {
                this.data6Field = value;
            }
        }
        
        /// <remarks/>
        public string RawData {
            get {
                return this.rawDataField;
            }
            set {
                this.rawDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("UploadDataResponse", Namespace="http://tempuri.org/")]
    public partial class UploadDataResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("InviteUserToGroupRequest", Namespace="http://tempuri.org/")]
    public partial class InviteUserToGroupRequest2 {
        
        private string tokenField;
        
        private string groupIDField;
        
        private string emailField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string GroupID {
            get {
                return this.groupIDField;
            }
            set {
                this.groupIDField = value;
            }
        }
        
        /// <remarks/>
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("InviteUserToGroupResponse", Namespace="http://tempuri.org/")]
    public partial class InviteUserToGroupResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("JoinGroupRequest", Namespace="http://tempuri.org/")]
    public partial class JoinGroupRequest2 {
        
        private string tokenField;
        
        private string groupIDField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string GroupID {
            get {
                return this.groupIDField;
            }
            set {
                this.groupIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("JoinGroupResponse", Namespace="http://tempuri.org/")]
    public partial class JoinGroupResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetGroupsRequest", Namespace="http://tempuri.org/")]
    public partial class GetGroupsRequest2 {
        
        private string tokenField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetGroupsResponse", Namespace="http://tempuri.org/")]
    public partial class GetGroupsResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetGroupDataSummaryRequest", Namespace="http://tempuri.org/")]
    public partial class GetGroupDataSummaryRequest2 {
        
        private string tokenField;
        
        private string groupIDField;
        
        private string daysToChartField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string GroupID {
            get {
                return this.groupIDField;
            }
            set {
                this.groupIDField = value;
            }
        }
        
        /// <remarks/>
        public string DaysToChart {
            get {
                return this.daysToChartField;
            }
            set {
                this.daysToChartField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetGroupDataSummaryResponse", Namespace="http://tempuri.org/")]
    public partial class GetGroupDataSummaryResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("SearchGroupsRequest", Namespace="http://tempuri.org/")]
    public partial class SearchGroupsRequest2 {
        
        private string tokenField;
        
        private string searchKeywordsField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string SearchKeywords {
            get {
                return this.searchKeywordsField;
            }
            set {
                this.searchKeywordsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("SearchGroupsResponse", Namespace="http://tempuri.org/")]
    public partial class SearchGroupsResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("CreateGroupRequest", Namespace="http://tempuri.org/")]
    public partial class CreateGroupRequest2 {
        
        private string tokenField;
        
        private string groupIDField;
        
        private string groupNameField;
        
        private string groupTaglineField;
        
        private string groupDescriptionField;
        
        private string privacySettingField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string GroupID {
            get {
                return this.groupIDField;
            }
            set {
                this.groupIDField = value;
            }
        }
        
        /// <remarks/>
        public string GroupName {
            get {
                return this.groupNameField;
            }
            set {
                this.groupNameField = value;
            }
        }
        
        /// <remarks/>
        public string GroupTagline {
            get {
                return this.groupTaglineField;
            }
            set {
                this.groupTaglineField = value;
            }
        }
        
        /// <remarks/>
        public string GroupDescription {
            get {
                return this.groupDescriptionField;
            }
            set {
                this.groupDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public string PrivacySetting {
            get {
                return this.privacySettingField;
            }
            set {
                this.privacySettingField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("CreateGroupResponse", Namespace="http://tempuri.org/")]
    public partial class CreateGroupResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("LeaveGroupRequest", Namespace="http://tempuri.org/")]
    public partial class LeaveGroupRequest2 {
        
        private string tokenField;
        
        private string groupIDField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string GroupID {
            get {
                return this.groupIDField;
            }
            set {
                this.groupIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("LeaveGroupResponse", Namespace="http://tempuri.org/")]
    public partial class LeaveGroupResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("YourDataRequest", Namespace="http://tempuri.org/")]
    public partial class YourDataRequest2 {
        
        private string tokenField;
        
        private string fromDateField;
        
        private string toDateField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string fromDate {
            get {
                return this.fromDateField;
            }
            set {
                this.fromDateField = value;
            }
        }
        
        /// <remarks/>
        public string toDate {
            get {
                return this.toDateField;
            }
            set {
                this.toDateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("YourDataResponse", Namespace="http://tempuri.org/")]
    public partial class YourDataResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("RewardPointsRequest", Namespace="http://tempuri.org/")]
    public partial class RewardPointsRequest2 {
        
        private string tokenField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("RewardPointsResponse", Namespace="http://tempuri.org/")]
    public partial class RewardPointsResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DonateRewardsRequest", Namespace="http://tempuri.org/")]
    public partial class DonateRewardsRequest2 {
        
        private string tokenField;
        
        private string groupIDField;
        
        private string donatedPointsField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string GroupID {
            get {
                return this.groupIDField;
            }
            set {
                this.groupIDField = value;
            }
        }
        
        /// <remarks/>
        public string DonatedPoints {
            get {
                return this.donatedPointsField;
            }
            set {
                this.donatedPointsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DonateRewardsResponse", Namespace="http://tempuri.org/")]
    public partial class DonateRewardsResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetGroupMessagesRequest", Namespace="http://tempuri.org/")]
    public partial class GetGroupMessagesRequest2 {
        
        private string tokenField;
        
        private string groupIDField;
        
        private string sinceDateField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string GroupID {
            get {
                return this.groupIDField;
            }
            set {
                this.groupIDField = value;
            }
        }
        
        /// <remarks/>
        public string SinceDate {
            get {
                return this.sinceDateField;
            }
            set {
                this.sinceDateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetGroupMessagesResponse", Namespace="http://tempuri.org/")]
    public partial class GetGroupMessagesResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetUserMessagesRequest", Namespace="http://tempuri.org/")]
    public partial class GetUserMessagesRequest2 {
        
        private string tokenField;
        
        private string sinceDateField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string SinceDate {
            get {
                return this.sinceDateField;
            }
            set {
                this.sinceDateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetUserMessagesResponse", Namespace="http://tempuri.org/")]
    public partial class GetUserMessagesResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetMessageCommentsRequest", Namespace="http://tempuri.org/")]
    public partial class GetMessageCommentsRequest2 {
        
        private string tokenField;
        
        private string messageIDField;
        
        private string sinceDateField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string MessageID {
            get {
                return this.messageIDField;
            }
            set {
                this.messageIDField = value;
            }
        }
        
        /// <remarks/>
        public string SinceDate {
            get {
                return this.sinceDateField;
            }
            set {
                this.sinceDateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetMessageCommentsResponse", Namespace="http://tempuri.org/")]
    public partial class GetMessageCommentsResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("MessageSubmitRequest", Namespace="http://tempuri.org/")]
    public partial class MessageSubmitRequest2 {
        
        private string tokenField;
        
        private string groupIDField;
        
        private string messageTextField;
        
        private string imageBASE64Field;
        
        private string parentIDField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string GroupID {
            get {
                return this.groupIDField;
            }
            set {
                this.groupIDField = value;
            }
        }
        
        /// <remarks/>
        public string MessageText {
            get {
                return this.messageTextField;
            }
            set {
                this.messageTextField = value;
            }
        }
        
        /// <remarks/>
        public string ImageBASE64 {
            get {
                return this.imageBASE64Field;
            }
            set {
                this.imageBASE64Field = value;
            }
        }
        
        /// <remarks/>
        public string ParentID {
            get {
                return this.parentIDField;
            }
            set {
                this.parentIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("MessageSubmitResponse", Namespace="http://tempuri.org/")]
    public partial class MessageSubmitResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetPublishedAdventuresRequest", Namespace="http://tempuri.org/")]
    public partial class GetPublishedAdventuresRequest2 {
        
        private string tokenField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetPublishedAdventuresResponse", Namespace="http://tempuri.org/")]
    public partial class GetPublishedAdventuresResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetAdventureRouteRequest", Namespace="http://tempuri.org/")]
    public partial class GetAdventureRouteRequest2 {
        
        private string tokenField;
        
        private string adventureIDField;
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        /// <remarks/>
        public string AdventureID {
            get {
                return this.adventureIDField;
            }
            set {
                this.adventureIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetAdventureRouteResponse", Namespace="http://tempuri.org/")]
    public partial class GetAdventureRouteResponse2 {
        
        private string stringField;
        
        /// <remarks/>
        public string @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
    }
}

#pragma warning restore 1591

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute()]
public interface SPServiceClassHttpPost {

    // CODEGEN: Generating message contract since the wrapper name (UpdateUser3Request) of message UpdateUser3Request does not match the default value (UpdateUser3)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateUser3", ReplyAction="*")]
    System.IAsyncResult BeginUpdateUser3(UpdateUser3Request2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (UpdateUser3Response) of message UpdateUser3Response does not match the default value (UpdateUser3Response)
    UpdateUser3Response2 EndUpdateUser3(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (GetUserDetails3Request) of message GetUserDetails3Request does not match the default value (GetUserDetails3)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserDetails3", ReplyAction="*")]
    System.IAsyncResult BeginGetUserDetails3(GetUserDetails3Request2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (GetUserDetails3Response) of message GetUserDetails3Response does not match the default value (GetUserDetails3Response)
    GetUserDetails3Response2 EndGetUserDetails3(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (RegisterUserRequest) of message RegisterUserRequest does not match the default value (RegisterUser)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RegisterUser", ReplyAction="*")]
    System.IAsyncResult BeginRegisterUser(RegisterUserRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (RegisterUserResponse) of message RegisterUserResponse does not match the default value (RegisterUserResponse)
    RegisterUserResponse2 EndRegisterUser(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (UserEmailExistsRequest) of message UserEmailExistsRequest does not match the default value (UserEmailExists)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserEmailExists", ReplyAction="*")]
    System.IAsyncResult BeginUserEmailExists(UserEmailExistsRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (UserEmailExistsResponse) of message UserEmailExistsResponse does not match the default value (UserEmailExistsResponse)
    UserEmailExistsResponse2 EndUserEmailExists(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (ValidateIdRequest) of message ValidateIdRequest does not match the default value (ValidateId)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ValidateId", ReplyAction="*")]
    System.IAsyncResult BeginValidateId(ValidateIdRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (ValidateIdResponse) of message ValidateIdResponse does not match the default value (ValidateIdResponse)
    ValidateIdResponse2 EndValidateId(System.IAsyncResult result);
    
    // CODEGEN: Generating message contract since the wrapper name (ValidateUserRequest) of message ValidateUserRequest does not match the default value (ValidateUser)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ValidateUser", ReplyAction="*")]
    System.IAsyncResult BeginValidateUser(ValidateUserRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (ValidateUserResponse) of message ValidateUserResponse does not match the default value (ValidateUserResponse)
    ValidateUserResponse2 EndValidateUser(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (UpdateDiaryRequest) of message UpdateDiaryRequest does not match the default value (UpdateDiary)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateDiary", ReplyAction="*")]
    System.IAsyncResult BeginUpdateDiary(UpdateDiaryRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (UpdateDiaryResponse) of message UpdateDiaryResponse does not match the default value (UpdateDiaryResponse)
    UpdateDiaryResponse2 EndUpdateDiary(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (GetFoodDiaryDataDailyRequest) of message GetFoodDiaryDataDailyRequest does not match the default value (GetFoodDiaryDataDaily)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetFoodDiaryDataDaily", ReplyAction="*")]
    System.IAsyncResult BeginGetFoodDiaryDataDaily(GetFoodDiaryDataDailyRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (GetFoodDiaryDataDailyResponse) of message GetFoodDiaryDataDailyResponse does not match the default value (GetFoodDiaryDataDailyResponse)
    GetFoodDiaryDataDailyResponse2 EndGetFoodDiaryDataDaily(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (UploadDataRequest) of message UploadDataRequest does not match the default value (UploadData)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UploadData", ReplyAction="*")]
    System.IAsyncResult BeginUploadData(UploadDataRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (UploadDataResponse) of message UploadDataResponse does not match the default value (UploadDataResponse)
    UploadDataResponse2 EndUploadData(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (InviteUserToGroupRequest) of message InviteUserToGroupRequest does not match the default value (InviteUserToGroup)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/InviteUserToGroup", ReplyAction="*")]
    System.IAsyncResult BeginInviteUserToGroup(InviteUserToGroupRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (InviteUserToGroupResponse) of message InviteUserToGroupResponse does not match the default value (InviteUserToGroupResponse)
    InviteUserToGroupResponse2 EndInviteUserToGroup(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (JoinGroupRequest) of message JoinGroupRequest does not match the default value (JoinGroup)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/JoinGroup", ReplyAction="*")]
    System.IAsyncResult BeginJoinGroup(JoinGroupRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (JoinGroupResponse) of message JoinGroupResponse does not match the default value (JoinGroupResponse)
    JoinGroupResponse2 EndJoinGroup(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (GetGroupsRequest) of message GetGroupsRequest does not match the default value (GetGroups)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetGroups", ReplyAction="*")]
    System.IAsyncResult BeginGetGroups(GetGroupsRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (GetGroupsResponse) of message GetGroupsResponse does not match the default value (GetGroupsResponse)
    GetGroupsResponse2 EndGetGroups(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (GetGroupDataSummaryRequest) of message GetGroupDataSummaryRequest does not match the default value (GetGroupDataSummary)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetGroupDataSummary", ReplyAction="*")]
    System.IAsyncResult BeginGetGroupDataSummary(GetGroupDataSummaryRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (GetGroupDataSummaryResponse) of message GetGroupDataSummaryResponse does not match the default value (GetGroupDataSummaryResponse)
    GetGroupDataSummaryResponse2 EndGetGroupDataSummary(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (SearchGroupsRequest) of message SearchGroupsRequest does not match the default value (SearchGroups)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SearchGroups", ReplyAction="*")]
    System.IAsyncResult BeginSearchGroups(SearchGroupsRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (SearchGroupsResponse) of message SearchGroupsResponse does not match the default value (SearchGroupsResponse)
    SearchGroupsResponse2 EndSearchGroups(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (CreateGroupRequest) of message CreateGroupRequest does not match the default value (CreateGroup)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/CreateGroup", ReplyAction="*")]
    System.IAsyncResult BeginCreateGroup(CreateGroupRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (CreateGroupResponse) of message CreateGroupResponse does not match the default value (CreateGroupResponse)
    CreateGroupResponse2 EndCreateGroup(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (LeaveGroupRequest) of message LeaveGroupRequest does not match the default value (LeaveGroup)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LeaveGroup", ReplyAction="*")]
    System.IAsyncResult BeginLeaveGroup(LeaveGroupRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (LeaveGroupResponse) of message LeaveGroupResponse does not match the default value (LeaveGroupResponse)
    LeaveGroupResponse2 EndLeaveGroup(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (YourDataRequest) of message YourDataRequest does not match the default value (YourData)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/YourData", ReplyAction="*")]
    System.IAsyncResult BeginYourData(YourDataRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (YourDataResponse) of message YourDataResponse does not match the default value (YourDataResponse)
    YourDataResponse2 EndYourData(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (RewardPointsRequest) of message RewardPointsRequest does not match the default value (RewardPoints)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RewardPoints", ReplyAction="*")]
    System.IAsyncResult BeginRewardPoints(RewardPointsRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (RewardPointsResponse) of message RewardPointsResponse does not match the default value (RewardPointsResponse)
    RewardPointsResponse2 EndRewardPoints(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (DonateRewardsRequest) of message DonateRewardsRequest does not match the default value (DonateRewards)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DonateRewards", ReplyAction="*")]
    System.IAsyncResult BeginDonateRewards(DonateRewardsRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (DonateRewardsResponse) of message DonateRewardsResponse does not match the default value (DonateRewardsResponse)
    DonateRewardsResponse2 EndDonateRewards(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (GetGroupMessagesRequest) of message GetGroupMessagesRequest does not match the default value (GetGroupMessages)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetGroupMessages", ReplyAction="*")]
    System.IAsyncResult BeginGetGroupMessages(GetGroupMessagesRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (GetGroupMessagesResponse) of message GetGroupMessagesResponse does not match the default value (GetGroupMessagesResponse)
    GetGroupMessagesResponse2 EndGetGroupMessages(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (GetUserMessagesRequest) of message GetUserMessagesRequest does not match the default value (GetUserMessages)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetUserMessages", ReplyAction="*")]
    System.IAsyncResult BeginGetUserMessages(GetUserMessagesRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (GetUserMessagesResponse) of message GetUserMessagesResponse does not match the default value (GetUserMessagesResponse)
    GetUserMessagesResponse2 EndGetUserMessages(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (GetMessageCommentsRequest) of message GetMessageCommentsRequest does not match the default value (GetMessageComments)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetMessageComments", ReplyAction="*")]
    System.IAsyncResult BeginGetMessageComments(GetMessageCommentsRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (GetMessageCommentsResponse) of message GetMessageCommentsResponse does not match the default value (GetMessageCommentsResponse)
    GetMessageCommentsResponse2 EndGetMessageComments(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (MessageSubmitRequest) of message MessageSubmitRequest does not match the default value (MessageSubmit)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MessageSubmit", ReplyAction="*")]
    System.IAsyncResult BeginMessageSubmit(MessageSubmitRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (MessageSubmitResponse) of message MessageSubmitResponse does not match the default value (MessageSubmitResponse)
    MessageSubmitResponse2 EndMessageSubmit(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (GetPublishedAdventuresRequest) of message GetPublishedAdventuresRequest does not match the default value (GetPublishedAdventures)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetPublishedAdventures", ReplyAction="*")]
    System.IAsyncResult BeginGetPublishedAdventures(GetPublishedAdventuresRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (GetPublishedAdventuresResponse) of message GetPublishedAdventuresResponse does not match the default value (GetPublishedAdventuresResponse)
    GetPublishedAdventuresResponse2 EndGetPublishedAdventures(System.IAsyncResult result);

    // CODEGEN: Generating message contract since the wrapper name (GetAdventureRouteRequest) of message GetAdventureRouteRequest does not match the default value (GetAdventureRoute)
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetAdventureRoute", ReplyAction="*")]
    System.IAsyncResult BeginGetAdventureRoute(GetAdventureRouteRequest2 request, System.AsyncCallback callback, object asyncState);
    
    // CODEGEN: Generating message contract since the wrapper name (GetAdventureRouteResponse) of message GetAdventureRouteResponse does not match the default value (GetAdventureRouteResponse)
    GetAdventureRouteResponse2 EndGetAdventureRoute(System.IAsyncResult result);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public interface SPServiceClassHttpPostChannel : SPServiceClassHttpPost, System.ServiceModel.IClientChannel {
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public class SPServiceClassHttpPostClient : System.ServiceModel.ClientBase<SPServiceClassHttpPost>, SPServiceClassHttpPost {
    
    private BeginOperationDelegate onBeginUpdateUser3Delegate;
    
    private EndOperationDelegate onEndUpdateUser3Delegate;
    
    private System.Threading.SendOrPostCallback onUpdateUser3CompletedDelegate;
    
    private BeginOperationDelegate onBeginGetUserDetails3Delegate;
    
    private EndOperationDelegate onEndGetUserDetails3Delegate;
    
    private System.Threading.SendOrPostCallback onGetUserDetails3CompletedDelegate;
    
    private BeginOperationDelegate onBeginRegisterUserDelegate;
    
    private EndOperationDelegate onEndRegisterUserDelegate;
    
    private System.Threading.SendOrPostCallback onRegisterUserCompletedDelegate;
    
    private BeginOperationDelegate onBeginUserEmailExistsDelegate;
    
    private EndOperationDelegate onEndUserEmailExistsDelegate;
    
    private System.Threading.SendOrPostCallback onUserEmailExistsCompletedDelegate;
    
    private BeginOperationDelegate onBeginValidateIdDelegate;
    
    private EndOperationDelegate onEndValidateIdDelegate;
    
    private System.Threading.SendOrPostCallback onValidateIdCompletedDelegate;
    
    private BeginOperationDelegate onBeginValidateUserDelegate;
    
    private EndOperationDelegate onEndValidateUserDelegate;
    
    private System.Threading.SendOrPostCallback onValidateUserCompletedDelegate;
    
    private BeginOperationDelegate onBeginUpdateDiaryDelegate;
    
    private EndOperationDelegate onEndUpdateDiaryDelegate;
    
    private System.Threading.SendOrPostCallback onUpdateDiaryCompletedDelegate;
    
    private BeginOperationDelegate onBeginGetFoodDiaryDataDailyDelegate;
    
    private EndOperationDelegate onEndGetFoodDiaryDataDailyDelegate;
    
    private System.Threading.SendOrPostCallback onGetFoodDiaryDataDailyCompletedDelegate;
    
    private BeginOperationDelegate onBeginUploadDataDelegate;
    
    private EndOperationDelegate onEndUploadDataDelegate;
    
    private System.Threading.SendOrPostCallback onUploadDataCompletedDelegate;
    
    private BeginOperationDelegate onBeginInviteUserToGroupDelegate;
    
    private EndOperationDelegate onEndInviteUserToGroupDelegate;
    
    private System.Threading.SendOrPostCallback onInviteUserToGroupCompletedDelegate;
    
    private BeginOperationDelegate onBeginJoinGroupDelegate;
    
    private EndOperationDelegate onEndJoinGroupDelegate;
    
    private System.Threading.SendOrPostCallback onJoinGroupCompletedDelegate;
    
    private BeginOperationDelegate onBeginGetGroupsDelegate;
    
    private EndOperationDelegate onEndGetGroupsDelegate;
    
    private System.Threading.SendOrPostCallback onGetGroupsCompletedDelegate;
    
    private BeginOperationDelegate onBeginGetGroupDataSummaryDelegate;
    
    private EndOperationDelegate onEndGetGroupDataSummaryDelegate;
    
    private System.Threading.SendOrPostCallback onGetGroupDataSummaryCompletedDelegate;
    
    private BeginOperationDelegate onBeginSearchGroupsDelegate;
    
    private EndOperationDelegate onEndSearchGroupsDelegate;
    
    private System.Threading.SendOrPostCallback onSearchGroupsCompletedDelegate;
    
    private BeginOperationDelegate onBeginCreateGroupDelegate;
    
    private EndOperationDelegate onEndCreateGroupDelegate;
    
    private System.Threading.SendOrPostCallback onCreateGroupCompletedDelegate;
    
    private BeginOperationDelegate onBeginLeaveGroupDelegate;
    
    private EndOperationDelegate onEndLeaveGroupDelegate;
    
    private System.Threading.SendOrPostCallback onLeaveGroupCompletedDelegate;
    
    private BeginOperationDelegate onBeginYourDataDelegate;
    
    private EndOperationDelegate onEndYourDataDelegate;
    
    private System.Threading.SendOrPostCallback onYourDataCompletedDelegate;
    
    private BeginOperationDelegate onBeginRewardPointsDelegate;
    
    private EndOperationDelegate onEndRewardPointsDelegate;
    
    private System.Threading.SendOrPostCallback onRewardPointsCompletedDelegate;
    
    private BeginOperationDelegate onBeginDonateRewardsDelegate;
    
    private EndOperationDelegate onEndDonateRewardsDelegate;
    
    private System.Threading.SendOrPostCallback onDonateRewardsCompletedDelegate;
    
    private BeginOperationDelegate onBeginGetGroupMessagesDelegate;
    
    private EndOperationDelegate onEndGetGroupMessagesDelegate;
    
    private System.Threading.SendOrPostCallback onGetGroupMessagesCompletedDelegate;
    
    private BeginOperationDelegate onBeginGetUserMessagesDelegate;
    
    private EndOperationDelegate onEndGetUserMessagesDelegate;
    
    private System.Threading.SendOrPostCallback onGetUserMessagesCompletedDelegate;
    
    private BeginOperationDelegate onBeginGetMessageCommentsDelegate;
    
    private EndOperationDelegate onEndGetMessageCommentsDelegate;
    
    private System.Threading.SendOrPostCallback onGetMessageCommentsCompletedDelegate;
    
    private BeginOperationDelegate onBeginMessageSubmitDelegate;
    
    private EndOperationDelegate onEndMessageSubmitDelegate;
    
    private System.Threading.SendOrPostCallback onMessageSubmitCompletedDelegate;
    
    private BeginOperationDelegate onBeginGetPublishedAdventuresDelegate;
    
    private EndOperationDelegate onEndGetPublishedAdventuresDelegate;
    
    private System.Threading.SendOrPostCallback onGetPublishedAdventuresCompletedDelegate;
    
    private BeginOperationDelegate onBeginGetAdventureRouteDelegate;
    
    private EndOperationDelegate onEndGetAdventureRouteDelegate;
    
    private System.Threading.SendOrPostCallback onGetAdventureRouteCompletedDelegate;
    
    private BeginOperationDelegate onBeginOpenDelegate;
    
    private EndOperationDelegate onEndOpenDelegate;
    
    private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
    
    private BeginOperationDelegate onBeginCloseDelegate;
    
    private EndOperationDelegate onEndCloseDelegate;
    
    private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
    
    public SPServiceClassHttpPostClient() {
    }
    
    public SPServiceClassHttpPostClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    public SPServiceClassHttpPostClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public SPServiceClassHttpPostClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public SPServiceClassHttpPostClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public System.Net.CookieContainer CookieContainer {
        get {
            System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
            if ((httpCookieContainerManager != null)) {
                return httpCookieContainerManager.CookieContainer;
            }
            else {
                return null;
            }
        }
        set {
            System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
            if ((httpCookieContainerManager != null)) {
                httpCookieContainerManager.CookieContainer = value;
            }
            else {
                throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an HttpCo" +
                        "okieContainerBindingElement.");
            }
        }
    }
    
    public event System.EventHandler<UpdateUser3CompletedEventArgs2> UpdateUser3Completed;
    
    public event System.EventHandler<GetUserDetails3CompletedEventArgs2> GetUserDetails3Completed;

    public event System.EventHandler<RegisterUserCompletedEventArgs2> RegisterUserCompleted;
    
    public event System.EventHandler<UserEmailExistsCompletedEventArgs2> UserEmailExistsCompleted;
    
    public event System.EventHandler<ValidateIdCompletedEventArgs2> ValidateIdCompleted;
    
    public event System.EventHandler<ValidateUserCompletedEventArgs2> ValidateUserCompleted;
    
    public event System.EventHandler<UpdateDiaryCompletedEventArgs2> UpdateDiaryCompleted;
    
    public event System.EventHandler<GetFoodDiaryDataDailyCompletedEventArgs2> GetFoodDiaryDataDailyCompleted;
    
    public event System.EventHandler<UploadDataCompletedEventArgs2> UploadDataCompleted;
    
    public event System.EventHandler<InviteUserToGroupCompletedEventArgs2> InviteUserToGroupCompleted;
    
    public event System.EventHandler<JoinGroupCompletedEventArgs2> JoinGroupCompleted;
    
    public event System.EventHandler<GetGroupsCompletedEventArgs2> GetGroupsCompleted;
    
    public event System.EventHandler<GetGroupDataSummaryCompletedEventArgs2> GetGroupDataSummaryCompleted;
    
    public event System.EventHandler<SearchGroupsCompletedEventArgs2> SearchGroupsCompleted;
    
    public event System.EventHandler<CreateGroupCompletedEventArgs2> CreateGroupCompleted;
    
    public event System.EventHandler<LeaveGroupCompletedEventArgs2> LeaveGroupCompleted;
    
    public event System.EventHandler<YourDataCompletedEventArgs2> YourDataCompleted;
    
    public event System.EventHandler<RewardPointsCompletedEventArgs2> RewardPointsCompleted;
    
    public event System.EventHandler<DonateRewardsCompletedEventArgs2> DonateRewardsCompleted;
    
    public event System.EventHandler<GetGroupMessagesCompletedEventArgs2> GetGroupMessagesCompleted;
    
    public event System.EventHandler<GetUserMessagesCompletedEventArgs2> GetUserMessagesCompleted;
    
    public event System.EventHandler<GetMessageCommentsCompletedEventArgs2> GetMessageCommentsCompleted;
    
    public event System.EventHandler<MessageSubmitCompletedEventArgs2> MessageSubmitCompleted;
    
    public event System.EventHandler<GetPublishedAdventuresCompletedEventArgs2> GetPublishedAdventuresCompleted;
    
    public event System.EventHandler<GetAdventureRouteCompletedEventArgs2> GetAdventureRouteCompleted;
    
    public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
    
    public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginUpdateUser3(UpdateUser3Request2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginUpdateUser3(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginUpdateUser3(string Token, string Nickname, string MemberDOB, string MemberSex, string Stride, string Height, string Weight, string UseImperial, string HeightUnits, string WeightUnits, string StepTarget, string WeightTarget, string PeakFlowTarget, string Fev1Target, System.AsyncCallback callback, object asyncState) {
        UpdateUser3Request2 inValue = new UpdateUser3Request2();
        inValue.Token = Token;
        inValue.Nickname = Nickname;
        inValue.MemberDOB = MemberDOB;
        inValue.MemberSex = MemberSex;
        inValue.Stride = Stride;
        inValue.Height = Height;
        inValue.Weight = Weight;
        inValue.UseImperial = UseImperial;
        inValue.HeightUnits = HeightUnits;
        inValue.WeightUnits = WeightUnits;
        inValue.StepTarget = StepTarget;
        inValue.WeightTarget = WeightTarget;
        inValue.PeakFlowTarget = PeakFlowTarget;
        inValue.Fev1Target = Fev1Target;
        return ((SPServiceClassHttpPost)(this)).BeginUpdateUser3(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    UpdateUser3Response2 SPServiceClassHttpPost.EndUpdateUser3(System.IAsyncResult result) {
        return base.Channel.EndUpdateUser3(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndUpdateUser3(System.IAsyncResult result) {
        UpdateUser3Response2 retVal = ((SPServiceClassHttpPost)(this)).EndUpdateUser3(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginUpdateUser3(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string Nickname = ((string)(inValues[1]));
        string MemberDOB = ((string)(inValues[2]));
        string MemberSex = ((string)(inValues[3]));
        string Stride = ((string)(inValues[4]));
        string Height = ((string)(inValues[5]));
        string Weight = ((string)(inValues[6]));
        string UseImperial = ((string)(inValues[7]));
        string HeightUnits = ((string)(inValues[8]));
        string WeightUnits = ((string)(inValues[9]));
        string StepTarget = ((string)(inValues[10]));
        string WeightTarget = ((string)(inValues[11]));
        string PeakFlowTarget = ((string)(inValues[12]));
        string Fev1Target = ((string)(inValues[13]));
        return this.BeginUpdateUser3(Token, Nickname, MemberDOB, MemberSex, Stride, Height, Weight, UseImperial, HeightUnits, WeightUnits, StepTarget, WeightTarget, PeakFlowTarget, Fev1Target, callback, asyncState);
    }
    
    private object[] OnEndUpdateUser3(System.IAsyncResult result) {
        string retVal = this.EndUpdateUser3(result);
        return new object[] {
                retVal};
    }
    
    private void OnUpdateUser3Completed(object state) {
        if ((this.UpdateUser3Completed != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.UpdateUser3Completed(this, new UpdateUser3CompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void UpdateUser3Async(string Token, string Nickname, string MemberDOB, string MemberSex, string Stride, string Height, string Weight, string UseImperial, string HeightUnits, string WeightUnits, string StepTarget, string WeightTarget, string PeakFlowTarget, string Fev1Target) {
        this.UpdateUser3Async(Token, Nickname, MemberDOB, MemberSex, Stride, Height, Weight, UseImperial, HeightUnits, WeightUnits, StepTarget, WeightTarget, PeakFlowTarget, Fev1Target, null);
    }
    
    public void UpdateUser3Async(string Token, string Nickname, string MemberDOB, string MemberSex, string Stride, string Height, string Weight, string UseImperial, string HeightUnits, string WeightUnits, string StepTarget, string WeightTarget, string PeakFlowTarget, string Fev1Target, object userState) {
        if ((this.onBeginUpdateUser3Delegate == null)) {
            this.onBeginUpdateUser3Delegate = new BeginOperationDelegate(this.OnBeginUpdateUser3);
        }
        if ((this.onEndUpdateUser3Delegate == null)) {
            this.onEndUpdateUser3Delegate = new EndOperationDelegate(this.OnEndUpdateUser3);
        }
        if ((this.onUpdateUser3CompletedDelegate == null)) {
            this.onUpdateUser3CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateUser3Completed);
        }
        base.InvokeAsync(this.onBeginUpdateUser3Delegate, new object[] {
                    Token,
                    Nickname,
                    MemberDOB,
                    MemberSex,
                    Stride,
                    Height,
                    Weight,
                    UseImperial,
                    HeightUnits,
                    WeightUnits,
                    StepTarget,
                    WeightTarget,
                    PeakFlowTarget,
                    Fev1Target}, this.onEndUpdateUser3Delegate, this.onUpdateUser3CompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginGetUserDetails3(GetUserDetails3Request2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetUserDetails3(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginGetUserDetails3(string Token, System.AsyncCallback callback, object asyncState) {
        GetUserDetails3Request2 inValue = new GetUserDetails3Request2();
        inValue.Token = Token;
        return ((SPServiceClassHttpPost)(this)).BeginGetUserDetails3(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetUserDetails3Response2 SPServiceClassHttpPost.EndGetUserDetails3(System.IAsyncResult result) {
        return base.Channel.EndGetUserDetails3(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndGetUserDetails3(System.IAsyncResult result) {
        GetUserDetails3Response2 retVal = ((SPServiceClassHttpPost)(this)).EndGetUserDetails3(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginGetUserDetails3(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        return this.BeginGetUserDetails3(Token, callback, asyncState);
    }
    
    private object[] OnEndGetUserDetails3(System.IAsyncResult result) {
        string retVal = this.EndGetUserDetails3(result);
        return new object[] {
                retVal};
    }
    
    private void OnGetUserDetails3Completed(object state) {
        if ((this.GetUserDetails3Completed != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.GetUserDetails3Completed(this, new GetUserDetails3CompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }

    public void GetUserDetails3Async(string Token) {
        this.GetUserDetails3Async(Token, null);
    }
    
    public void GetUserDetails3Async(string Token, object userState) {
        if ((this.onBeginGetUserDetails3Delegate == null)) {
            this.onBeginGetUserDetails3Delegate = new BeginOperationDelegate(this.OnBeginGetUserDetails3);
        }
        if ((this.onEndGetUserDetails3Delegate == null)) {
            this.onEndGetUserDetails3Delegate = new EndOperationDelegate(this.OnEndGetUserDetails3);
        }
        if ((this.onGetUserDetails3CompletedDelegate == null)) {
            this.onGetUserDetails3CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUserDetails3Completed);
        }
        base.InvokeAsync(this.onBeginGetUserDetails3Delegate, new object[] {
                    Token}, this.onEndGetUserDetails3Delegate, this.onGetUserDetails3CompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginRegisterUser(RegisterUserRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginRegisterUser(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginRegisterUser(string FirstName, string Surname, string Nickname, string MemberAge, string MemberSex, string MemberEmail, string MemberPassword, System.AsyncCallback callback, object asyncState) {
        RegisterUserRequest2 inValue = new RegisterUserRequest2();
        inValue.FirstName = FirstName;
        inValue.Surname = Surname;
        inValue.Nickname = Nickname;
        inValue.MemberAge = MemberAge;
        inValue.MemberSex = MemberSex;
        inValue.MemberEmail = MemberEmail;
        inValue.MemberPassword = MemberPassword;
        return ((SPServiceClassHttpPost)(this)).BeginRegisterUser(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    RegisterUserResponse2 SPServiceClassHttpPost.EndRegisterUser(System.IAsyncResult result) {
        return base.Channel.EndRegisterUser(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndRegisterUser(System.IAsyncResult result) {
        RegisterUserResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndRegisterUser(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginRegisterUser(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string FirstName = ((string)(inValues[0]));
        string Surname = ((string)(inValues[1]));
        string Nickname = ((string)(inValues[2]));
        string MemberAge = ((string)(inValues[3]));
        string MemberSex = ((string)(inValues[4]));
        string MemberEmail = ((string)(inValues[5]));
        string MemberPassword = ((string)(inValues[6]));
        return this.BeginRegisterUser(FirstName, Surname, Nickname, MemberAge, MemberSex, MemberEmail, MemberPassword, callback, asyncState);
    }
    
    private object[] OnEndRegisterUser(System.IAsyncResult result) {
        string retVal = this.EndRegisterUser(result);
        return new object[] {
                retVal};
    }
    
    private void OnRegisterUserCompleted(object state) {
        if ((this.RegisterUserCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.RegisterUserCompleted(this, new RegisterUserCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void RegisterUserAsync(string FirstName, string Surname, string Nickname, string MemberAge, string MemberSex, string MemberEmail, string MemberPassword) {
        this.RegisterUserAsync(FirstName, Surname, Nickname, MemberAge, MemberSex, MemberEmail, MemberPassword, null);
    }
    
    public void RegisterUserAsync(string FirstName, string Surname, string Nickname, string MemberAge, string MemberSex, string MemberEmail, string MemberPassword, object userState) {
        if ((this.onBeginRegisterUserDelegate == null)) {
            this.onBeginRegisterUserDelegate = new BeginOperationDelegate(this.OnBeginRegisterUser);
        }
        if ((this.onEndRegisterUserDelegate == null)) {
            this.onEndRegisterUserDelegate = new EndOperationDelegate(this.OnEndRegisterUser);
        }
        if ((this.onRegisterUserCompletedDelegate == null)) {
            this.onRegisterUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRegisterUserCompleted);
        }
        base.InvokeAsync(this.onBeginRegisterUserDelegate, new object[] {
                    FirstName,
                    Surname,
                    Nickname,
                    MemberAge,
                    MemberSex,
                    MemberEmail,
                    MemberPassword}, this.onEndRegisterUserDelegate, this.onRegisterUserCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginUserEmailExists(UserEmailExistsRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginUserEmailExists(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginUserEmailExists(string Email, System.AsyncCallback callback, object asyncState) {
        UserEmailExistsRequest2 inValue = new UserEmailExistsRequest2();
        inValue.Email = Email;
        return ((SPServiceClassHttpPost)(this)).BeginUserEmailExists(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    UserEmailExistsResponse2 SPServiceClassHttpPost.EndUserEmailExists(System.IAsyncResult result) {
        return base.Channel.EndUserEmailExists(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndUserEmailExists(System.IAsyncResult result) {
        UserEmailExistsResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndUserEmailExists(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginUserEmailExists(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Email = ((string)(inValues[0]));
        return this.BeginUserEmailExists(Email, callback, asyncState);
    }
    
    private object[] OnEndUserEmailExists(System.IAsyncResult result) {
        string retVal = this.EndUserEmailExists(result);
        return new object[] {
                retVal};
    }
    
    private void OnUserEmailExistsCompleted(object state) {
        if ((this.UserEmailExistsCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.UserEmailExistsCompleted(this, new UserEmailExistsCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void UserEmailExistsAsync(string Email) {
        this.UserEmailExistsAsync(Email, null);
    }
    
    public void UserEmailExistsAsync(string Email, object userState) {
        if ((this.onBeginUserEmailExistsDelegate == null)) {
            this.onBeginUserEmailExistsDelegate = new BeginOperationDelegate(this.OnBeginUserEmailExists);
        }
        if ((this.onEndUserEmailExistsDelegate == null)) {
            this.onEndUserEmailExistsDelegate = new EndOperationDelegate(this.OnEndUserEmailExists);
        }
        if ((this.onUserEmailExistsCompletedDelegate == null)) {
            this.onUserEmailExistsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUserEmailExistsCompleted);
        }
        base.InvokeAsync(this.onBeginUserEmailExistsDelegate, new object[] {
                    Email}, this.onEndUserEmailExistsDelegate, this.onUserEmailExistsCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginValidateId(ValidateIdRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginValidateId(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginValidateId(string UserID, string Password, System.AsyncCallback callback, object asyncState) {
        ValidateIdRequest2 inValue = new ValidateIdRequest2();
        inValue.UserID = UserID;
        inValue.Password = Password;
        return ((SPServiceClassHttpPost)(this)).BeginValidateId(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    ValidateIdResponse2 SPServiceClassHttpPost.EndValidateId(System.IAsyncResult result) {
        return base.Channel.EndValidateId(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndValidateId(System.IAsyncResult result) {
        ValidateIdResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndValidateId(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginValidateId(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string UserID = ((string)(inValues[0]));
        string Password = ((string)(inValues[1]));
        return this.BeginValidateId(UserID, Password, callback, asyncState);
    }
    
    private object[] OnEndValidateId(System.IAsyncResult result) {
        string retVal = this.EndValidateId(result);
        return new object[] {
                retVal};
    }
    
    private void OnValidateIdCompleted(object state) {
        if ((this.ValidateIdCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.ValidateIdCompleted(this, new ValidateIdCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void ValidateIdAsync(string UserID, string Password) {
        this.ValidateIdAsync(UserID, Password, null);
    }
    
    public void ValidateIdAsync(string UserID, string Password, object userState) {
        if ((this.onBeginValidateIdDelegate == null)) {
            this.onBeginValidateIdDelegate = new BeginOperationDelegate(this.OnBeginValidateId);
        }
        if ((this.onEndValidateIdDelegate == null)) {
            this.onEndValidateIdDelegate = new EndOperationDelegate(this.OnEndValidateId);
        }
        if ((this.onValidateIdCompletedDelegate == null)) {
            this.onValidateIdCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnValidateIdCompleted);
        }
        base.InvokeAsync(this.onBeginValidateIdDelegate, new object[] {
                    UserID,
                    Password}, this.onEndValidateIdDelegate, this.onValidateIdCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginValidateUser(ValidateUserRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginValidateUser(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginValidateUser(string Email, string Password, System.AsyncCallback callback, object asyncState) {
        ValidateUserRequest2 inValue = new ValidateUserRequest2();
        inValue.Email = Email;
        inValue.Password = Password;
        return ((SPServiceClassHttpPost)(this)).BeginValidateUser(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    ValidateUserResponse2 SPServiceClassHttpPost.EndValidateUser(System.IAsyncResult result) {
        return base.Channel.EndValidateUser(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndValidateUser(System.IAsyncResult result) {
        ValidateUserResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndValidateUser(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginValidateUser(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Email = ((string)(inValues[0]));
        string Password = ((string)(inValues[1]));
        return this.BeginValidateUser(Email, Password, callback, asyncState);
    }
    
    private object[] OnEndValidateUser(System.IAsyncResult result) {
        string retVal = this.EndValidateUser(result);
        return new object[] {
                retVal};
    }
    
    private void OnValidateUserCompleted(object state) {
        if ((this.ValidateUserCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.ValidateUserCompleted(this, new ValidateUserCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void ValidateUserAsync(string Email, string Password) {
        this.ValidateUserAsync(Email, Password, null);
    }
    
    public void ValidateUserAsync(string Email, string Password, object userState) {
        if ((this.onBeginValidateUserDelegate == null)) {
            this.onBeginValidateUserDelegate = new BeginOperationDelegate(this.OnBeginValidateUser);
        }
        if ((this.onEndValidateUserDelegate == null)) {
            this.onEndValidateUserDelegate = new EndOperationDelegate(this.OnEndValidateUser);
        }
        if ((this.onValidateUserCompletedDelegate == null)) {
            this.onValidateUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnValidateUserCompleted);
        }
        base.InvokeAsync(this.onBeginValidateUserDelegate, new object[] {
                    Email,
                    Password}, this.onEndValidateUserDelegate, this.onValidateUserCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginUpdateDiary(UpdateDiaryRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginUpdateDiary(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginUpdateDiary(string Token, string DateConsumed, string MealType, string MealStatus, string ImageBASE64, System.AsyncCallback callback, object asyncState) {
        UpdateDiaryRequest2 inValue = new UpdateDiaryRequest2();
        inValue.Token = Token;
        inValue.DateConsumed = DateConsumed;
        inValue.MealType = MealType;
        inValue.MealStatus = MealStatus;
        inValue.ImageBASE64 = ImageBASE64;
        return ((SPServiceClassHttpPost)(this)).BeginUpdateDiary(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    UpdateDiaryResponse2 SPServiceClassHttpPost.EndUpdateDiary(System.IAsyncResult result) {
        return base.Channel.EndUpdateDiary(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndUpdateDiary(System.IAsyncResult result) {
        UpdateDiaryResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndUpdateDiary(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginUpdateDiary(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string DateConsumed = ((string)(inValues[1]));
        string MealType = ((string)(inValues[2]));
        string MealStatus = ((string)(inValues[3]));
        string ImageBASE64 = ((string)(inValues[4]));
        return this.BeginUpdateDiary(Token, DateConsumed, MealType, MealStatus, ImageBASE64, callback, asyncState);
    }
    
    private object[] OnEndUpdateDiary(System.IAsyncResult result) {
        string retVal = this.EndUpdateDiary(result);
        return new object[] {
                retVal};
    }
    
    private void OnUpdateDiaryCompleted(object state) {
        if ((this.UpdateDiaryCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.UpdateDiaryCompleted(this, new UpdateDiaryCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void UpdateDiaryAsync(string Token, string DateConsumed, string MealType, string MealStatus, string ImageBASE64) {
        this.UpdateDiaryAsync(Token, DateConsumed, MealType, MealStatus, ImageBASE64, null);
    }
    
    public void UpdateDiaryAsync(string Token, string DateConsumed, string MealType, string MealStatus, string ImageBASE64, object userState) {
        if ((this.onBeginUpdateDiaryDelegate == null)) {
            this.onBeginUpdateDiaryDelegate = new BeginOperationDelegate(this.OnBeginUpdateDiary);
        }
        if ((this.onEndUpdateDiaryDelegate == null)) {
            this.onEndUpdateDiaryDelegate = new EndOperationDelegate(this.OnEndUpdateDiary);
        }
        if ((this.onUpdateDiaryCompletedDelegate == null)) {
            this.onUpdateDiaryCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateDiaryCompleted);
        }
        base.InvokeAsync(this.onBeginUpdateDiaryDelegate, new object[] {
                    Token,
                    DateConsumed,
                    MealType,
                    MealStatus,
                    ImageBASE64}, this.onEndUpdateDiaryDelegate, this.onUpdateDiaryCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginGetFoodDiaryDataDaily(GetFoodDiaryDataDailyRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetFoodDiaryDataDaily(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginGetFoodDiaryDataDaily(string Token, string DateConsumed, System.AsyncCallback callback, object asyncState) {
        GetFoodDiaryDataDailyRequest2 inValue = new GetFoodDiaryDataDailyRequest2();
        inValue.Token = Token;
        inValue.DateConsumed = DateConsumed;
        return ((SPServiceClassHttpPost)(this)).BeginGetFoodDiaryDataDaily(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetFoodDiaryDataDailyResponse2 SPServiceClassHttpPost.EndGetFoodDiaryDataDaily(System.IAsyncResult result) {
        return base.Channel.EndGetFoodDiaryDataDaily(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndGetFoodDiaryDataDaily(System.IAsyncResult result) {
        GetFoodDiaryDataDailyResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndGetFoodDiaryDataDaily(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginGetFoodDiaryDataDaily(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string DateConsumed = ((string)(inValues[1]));
        return this.BeginGetFoodDiaryDataDaily(Token, DateConsumed, callback, asyncState);
    }
    
    private object[] OnEndGetFoodDiaryDataDaily(System.IAsyncResult result) {
        string retVal = this.EndGetFoodDiaryDataDaily(result);
        return new object[] {
                retVal};
    }
    
    private void OnGetFoodDiaryDataDailyCompleted(object state) {
        if ((this.GetFoodDiaryDataDailyCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.GetFoodDiaryDataDailyCompleted(this, new GetFoodDiaryDataDailyCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void GetFoodDiaryDataDailyAsync(string Token, string DateConsumed) {
        this.GetFoodDiaryDataDailyAsync(Token, DateConsumed, null);
    }
    
    public void GetFoodDiaryDataDailyAsync(string Token, string DateConsumed, object userState) {
        if ((this.onBeginGetFoodDiaryDataDailyDelegate == null)) {
            this.onBeginGetFoodDiaryDataDailyDelegate = new BeginOperationDelegate(this.OnBeginGetFoodDiaryDataDaily);
        }
        if ((this.onEndGetFoodDiaryDataDailyDelegate == null)) {
            this.onEndGetFoodDiaryDataDailyDelegate = new EndOperationDelegate(this.OnEndGetFoodDiaryDataDaily);
        }
        if ((this.onGetFoodDiaryDataDailyCompletedDelegate == null)) {
            this.onGetFoodDiaryDataDailyCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetFoodDiaryDataDailyCompleted);
        }
        base.InvokeAsync(this.onBeginGetFoodDiaryDataDailyDelegate, new object[] {
                    Token,
                    DateConsumed}, this.onEndGetFoodDiaryDataDailyDelegate, this.onGetFoodDiaryDataDailyCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginUploadData(UploadDataRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginUploadData(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginUploadData(string Token, string DeviceType, string LogDate, string Data1, string Data2, string Data3, string Data4, string Data5, string Data6, string RawData, System.AsyncCallback callback, object asyncState) {
        UploadDataRequest2 inValue = new UploadDataRequest2();
        inValue.Token = Token;
        inValue.DeviceType = DeviceType;
        inValue.LogDate = LogDate;
        inValue.Data1 = Data1;
        inValue.Data2 = Data2;
        inValue.Data3 = Data3;
        inValue.Data4 = Data4;
        inValue.Data5 = Data5;
        inValue.Data6 = Data6;
        inValue.RawData = RawData;
        return ((SPServiceClassHttpPost)(this)).BeginUploadData(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    UploadDataResponse2 SPServiceClassHttpPost.EndUploadData(System.IAsyncResult result) {
        return base.Channel.EndUploadData(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndUploadData(System.IAsyncResult result) {
        UploadDataResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndUploadData(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginUploadData(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string DeviceType = ((string)(inValues[1]));
        string LogDate = ((string)(inValues[2]));
        string Data1 = ((string)(inValues[3]));
        string Data2 = ((string)(inValues[4]));
        string Data3 = ((string)(inValues[5]));
        string Data4 = ((string)(inValues[6]));
        string Data5 = ((string)(inValues[7]));
        string Data6 = ((string)(inValues[8]));
        string RawData = ((string)(inValues[9]));
        return this.BeginUploadData(Token, DeviceType, LogDate, Data1, Data2, Data3, Data4, Data5, Data6, RawData, callback, asyncState);
    }
    
    private object[] OnEndUploadData(System.IAsyncResult result) {
        string retVal = this.EndUploadData(result);
        return new object[] {
                retVal};
    }
    
    private void OnUploadDataCompleted(object state) {
        if ((this.UploadDataCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.UploadDataCompleted(this, new UploadDataCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void UploadDataAsync(string Token, string DeviceType, string LogDate, string Data1, string Data2, string Data3, string Data4, string Data5, string Data6, string RawData) {
        this.UploadDataAsync(Token, DeviceType, LogDate, Data1, Data2, Data3, Data4, Data5, Data6, RawData, null);
    }
    
    public void UploadDataAsync(string Token, string DeviceType, string LogDate, string Data1, string Data2, string Data3, string Data4, string Data5, string Data6, string RawData, object userState) {
        if ((this.onBeginUploadDataDelegate == null)) {
            this.onBeginUploadDataDelegate = new BeginOperationDelegate(this.OnBeginUploadData);
        }
        if ((this.onEndUploadDataDelegate == null)) {
            this.onEndUploadDataDelegate = new EndOperationDelegate(this.OnEndUploadData);
        }
        if ((this.onUploadDataCompletedDelegate == null)) {
            this.onUploadDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUploadDataCompleted);
        }
        base.InvokeAsync(this.onBeginUploadDataDelegate, new object[] {
                    Token,
                    DeviceType,
                    LogDate,
                    Data1,
                    Data2,
                    Data3,
                    Data4,
                    Data5,
                    Data6,
                    RawData}, this.onEndUploadDataDelegate, this.onUploadDataCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginInviteUserToGroup(InviteUserToGroupRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginInviteUserToGroup(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginInviteUserToGroup(string Token, string GroupID, string Email, System.AsyncCallback callback, object asyncState) {
        InviteUserToGroupRequest2 inValue = new InviteUserToGroupRequest2();
        inValue.Token = Token;
        inValue.GroupID = GroupID;
        inValue.Email = Email;
        return ((SPServiceClassHttpPost)(this)).BeginInviteUserToGroup(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    InviteUserToGroupResponse2 SPServiceClassHttpPost.EndInviteUserToGroup(System.IAsyncResult result) {
        return base.Channel.EndInviteUserToGroup(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndInviteUserToGroup(System.IAsyncResult result) {
        InviteUserToGroupResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndInviteUserToGroup(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginInviteUserToGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string GroupID = ((string)(inValues[1]));
        string Email = ((string)(inValues[2]));
        return this.BeginInviteUserToGroup(Token, GroupID, Email, callback, asyncState);
    }
    
    private object[] OnEndInviteUserToGroup(System.IAsyncResult result) {
        string retVal = this.EndInviteUserToGroup(result);
        return new object[] {
                retVal};
    }
    
    private void OnInviteUserToGroupCompleted(object state) {
        if ((this.InviteUserToGroupCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.InviteUserToGroupCompleted(this, new InviteUserToGroupCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void InviteUserToGroupAsync(string Token, string GroupID, string Email) {
        this.InviteUserToGroupAsync(Token, GroupID, Email, null);
    }
    
    public void InviteUserToGroupAsync(string Token, string GroupID, string Email, object userState) {
        if ((this.onBeginInviteUserToGroupDelegate == null)) {
            this.onBeginInviteUserToGroupDelegate = new BeginOperationDelegate(this.OnBeginInviteUserToGroup);
        }
        if ((this.onEndInviteUserToGroupDelegate == null)) {
            this.onEndInviteUserToGroupDelegate = new EndOperationDelegate(this.OnEndInviteUserToGroup);
        }
        if ((this.onInviteUserToGroupCompletedDelegate == null)) {
            this.onInviteUserToGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInviteUserToGroupCompleted);
        }
        base.InvokeAsync(this.onBeginInviteUserToGroupDelegate, new object[] {
                    Token,
                    GroupID,
                    Email}, this.onEndInviteUserToGroupDelegate, this.onInviteUserToGroupCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginJoinGroup(JoinGroupRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginJoinGroup(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginJoinGroup(string Token, string GroupID, System.AsyncCallback callback, object asyncState) {
        JoinGroupRequest2 inValue = new JoinGroupRequest2();
        inValue.Token = Token;
        inValue.GroupID = GroupID;
        return ((SPServiceClassHttpPost)(this)).BeginJoinGroup(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    JoinGroupResponse2 SPServiceClassHttpPost.EndJoinGroup(System.IAsyncResult result) {
        return base.Channel.EndJoinGroup(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndJoinGroup(System.IAsyncResult result) {
        JoinGroupResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndJoinGroup(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginJoinGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string GroupID = ((string)(inValues[1]));
        return this.BeginJoinGroup(Token, GroupID, callback, asyncState);
    }
    
    private object[] OnEndJoinGroup(System.IAsyncResult result) {
        string retVal = this.EndJoinGroup(result);
        return new object[] {
                retVal};
    }
    
    private void OnJoinGroupCompleted(object state) {
        if ((this.JoinGroupCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.JoinGroupCompleted(this, new JoinGroupCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void JoinGroupAsync(string Token, string GroupID) {
        this.JoinGroupAsync(Token, GroupID, null);
    }
    
    public void JoinGroupAsync(string Token, string GroupID, object userState) {
        if ((this.onBeginJoinGroupDelegate == null)) {
            this.onBeginJoinGroupDelegate = new BeginOperationDelegate(this.OnBeginJoinGroup);
        }
        if ((this.onEndJoinGroupDelegate == null)) {
            this.onEndJoinGroupDelegate = new EndOperationDelegate(this.OnEndJoinGroup);
        }
        if ((this.onJoinGroupCompletedDelegate == null)) {
            this.onJoinGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnJoinGroupCompleted);
        }
        base.InvokeAsync(this.onBeginJoinGroupDelegate, new object[] {
                    Token,
                    GroupID}, this.onEndJoinGroupDelegate, this.onJoinGroupCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginGetGroups(GetGroupsRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetGroups(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginGetGroups(string Token, System.AsyncCallback callback, object asyncState) {
        GetGroupsRequest2 inValue = new GetGroupsRequest2();
        inValue.Token = Token;
        return ((SPServiceClassHttpPost)(this)).BeginGetGroups(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetGroupsResponse2 SPServiceClassHttpPost.EndGetGroups(System.IAsyncResult result) {
        return base.Channel.EndGetGroups(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndGetGroups(System.IAsyncResult result) {
        GetGroupsResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndGetGroups(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginGetGroups(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        return this.BeginGetGroups(Token, callback, asyncState);
    }
    
    private object[] OnEndGetGroups(System.IAsyncResult result) {
        string retVal = this.EndGetGroups(result);
        return new object[] {
                retVal};
    }
    
    private void OnGetGroupsCompleted(object state) {
        if ((this.GetGroupsCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.GetGroupsCompleted(this, new GetGroupsCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void GetGroupsAsync(string Token) {
        this.GetGroupsAsync(Token, null);
    }
    
    public void GetGroupsAsync(string Token, object userState) {
        if ((this.onBeginGetGroupsDelegate == null)) {
            this.onBeginGetGroupsDelegate = new BeginOperationDelegate(this.OnBeginGetGroups);
        }
        if ((this.onEndGetGroupsDelegate == null)) {
            this.onEndGetGroupsDelegate = new EndOperationDelegate(this.OnEndGetGroups);
        }
        if ((this.onGetGroupsCompletedDelegate == null)) {
            this.onGetGroupsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetGroupsCompleted);
        }
        base.InvokeAsync(this.onBeginGetGroupsDelegate, new object[] {
                    Token}, this.onEndGetGroupsDelegate, this.onGetGroupsCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginGetGroupDataSummary(GetGroupDataSummaryRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetGroupDataSummary(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginGetGroupDataSummary(string Token, string GroupID, string DaysToChart, System.AsyncCallback callback, object asyncState) {
        GetGroupDataSummaryRequest2 inValue = new GetGroupDataSummaryRequest2();
        inValue.Token = Token;
        inValue.GroupID = GroupID;
        inValue.DaysToChart = DaysToChart;
        return ((SPServiceClassHttpPost)(this)).BeginGetGroupDataSummary(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetGroupDataSummaryResponse2 SPServiceClassHttpPost.EndGetGroupDataSummary(System.IAsyncResult result) {
        return base.Channel.EndGetGroupDataSummary(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndGetGroupDataSummary(System.IAsyncResult result) {
        GetGroupDataSummaryResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndGetGroupDataSummary(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginGetGroupDataSummary(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string GroupID = ((string)(inValues[1]));
        string DaysToChart = ((string)(inValues[2]));
        return this.BeginGetGroupDataSummary(Token, GroupID, DaysToChart, callback, asyncState);
    }
    
    private object[] OnEndGetGroupDataSummary(System.IAsyncResult result) {
        string retVal = this.EndGetGroupDataSummary(result);
        return new object[] {
                retVal};
    }
    
    private void OnGetGroupDataSummaryCompleted(object state) {
        if ((this.GetGroupDataSummaryCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.GetGroupDataSummaryCompleted(this, new GetGroupDataSummaryCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void GetGroupDataSummaryAsync(string Token, string GroupID, string DaysToChart) {
        this.GetGroupDataSummaryAsync(Token, GroupID, DaysToChart, null);
    }
    
    public void GetGroupDataSummaryAsync(string Token, string GroupID, string DaysToChart, object userState) {
        if ((this.onBeginGetGroupDataSummaryDelegate == null)) {
            this.onBeginGetGroupDataSummaryDelegate = new BeginOperationDelegate(this.OnBeginGetGroupDataSummary);
        }
        if ((this.onEndGetGroupDataSummaryDelegate == null)) {
            this.onEndGetGroupDataSummaryDelegate = new EndOperationDelegate(this.OnEndGetGroupDataSummary);
        }
        if ((this.onGetGroupDataSummaryCompletedDelegate == null)) {
            this.onGetGroupDataSummaryCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetGroupDataSummaryCompleted);
        }
        base.InvokeAsync(this.onBeginGetGroupDataSummaryDelegate, new object[] {
                    Token,
                    GroupID,
                    DaysToChart}, this.onEndGetGroupDataSummaryDelegate, this.onGetGroupDataSummaryCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginSearchGroups(SearchGroupsRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginSearchGroups(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginSearchGroups(string Token, string SearchKeywords, System.AsyncCallback callback, object asyncState) {
        SearchGroupsRequest2 inValue = new SearchGroupsRequest2();
        inValue.Token = Token;
        inValue.SearchKeywords = SearchKeywords;
        return ((SPServiceClassHttpPost)(this)).BeginSearchGroups(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    SearchGroupsResponse2 SPServiceClassHttpPost.EndSearchGroups(System.IAsyncResult result) {
        return base.Channel.EndSearchGroups(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndSearchGroups(System.IAsyncResult result) {
        SearchGroupsResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndSearchGroups(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginSearchGroups(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string SearchKeywords = ((string)(inValues[1]));
        return this.BeginSearchGroups(Token, SearchKeywords, callback, asyncState);
    }
    
    private object[] OnEndSearchGroups(System.IAsyncResult result) {
        string retVal = this.EndSearchGroups(result);
        return new object[] {
                retVal};
    }
    
    private void OnSearchGroupsCompleted(object state) {
        if ((this.SearchGroupsCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.SearchGroupsCompleted(this, new SearchGroupsCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void SearchGroupsAsync(string Token, string SearchKeywords) {
        this.SearchGroupsAsync(Token, SearchKeywords, null);
    }
    
    public void SearchGroupsAsync(string Token, string SearchKeywords, object userState) {
        if ((this.onBeginSearchGroupsDelegate == null)) {
            this.onBeginSearchGroupsDelegate = new BeginOperationDelegate(this.OnBeginSearchGroups);
        }
        if ((this.onEndSearchGroupsDelegate == null)) {
            this.onEndSearchGroupsDelegate = new EndOperationDelegate(this.OnEndSearchGroups);
        }
        if ((this.onSearchGroupsCompletedDelegate == null)) {
            this.onSearchGroupsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSearchGroupsCompleted);
        }
        base.InvokeAsync(this.onBeginSearchGroupsDelegate, new object[] {
                    Token,
                    SearchKeywords}, this.onEndSearchGroupsDelegate, this.onSearchGroupsCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginCreateGroup(CreateGroupRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCreateGroup(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginCreateGroup(string Token, string GroupID, string GroupName, string GroupTagline, string GroupDescription, string PrivacySetting, System.AsyncCallback callback, object asyncState) {
        CreateGroupRequest2 inValue = new CreateGroupRequest2();
        inValue.Token = Token;
        inValue.GroupID = GroupID;
        inValue.GroupName = GroupName;
        inValue.GroupTagline = GroupTagline;
        inValue.GroupDescription = GroupDescription;
        inValue.PrivacySetting = PrivacySetting;
        return ((SPServiceClassHttpPost)(this)).BeginCreateGroup(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    CreateGroupResponse2 SPServiceClassHttpPost.EndCreateGroup(System.IAsyncResult result) {
        return base.Channel.EndCreateGroup(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndCreateGroup(System.IAsyncResult result) {
        CreateGroupResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndCreateGroup(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginCreateGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string GroupID = ((string)(inValues[1]));
        string GroupName = ((string)(inValues[2]));
        string GroupTagline = ((string)(inValues[3]));
        string GroupDescription = ((string)(inValues[4]));
        string PrivacySetting = ((string)(inValues[5]));
        return this.BeginCreateGroup(Token, GroupID, GroupName, GroupTagline, GroupDescription, PrivacySetting, callback, asyncState);
    }
    
    private object[] OnEndCreateGroup(System.IAsyncResult result) {
        string retVal = this.EndCreateGroup(result);
        return new object[] {
                retVal};
    }
    
    private void OnCreateGroupCompleted(object state) {
        if ((this.CreateGroupCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.CreateGroupCompleted(this, new CreateGroupCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void CreateGroupAsync(string Token, string GroupID, string GroupName, string GroupTagline, string GroupDescription, string PrivacySetting) {
        this.CreateGroupAsync(Token, GroupID, GroupName, GroupTagline, GroupDescription, PrivacySetting, null);
    }
    
    public void CreateGroupAsync(string Token, string GroupID, string GroupName, string GroupTagline, string GroupDescription, string PrivacySetting, object userState) {
        if ((this.onBeginCreateGroupDelegate == null)) {
            this.onBeginCreateGroupDelegate = new BeginOperationDelegate(this.OnBeginCreateGroup);
        }
        if ((this.onEndCreateGroupDelegate == null)) {
            this.onEndCreateGroupDelegate = new EndOperationDelegate(this.OnEndCreateGroup);
        }
        if ((this.onCreateGroupCompletedDelegate == null)) {
            this.onCreateGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCreateGroupCompleted);
        }
        base.InvokeAsync(this.onBeginCreateGroupDelegate, new object[] {
                    Token,
                    GroupID,
                    GroupName,
                    GroupTagline,
                    GroupDescription,
                    PrivacySetting}, this.onEndCreateGroupDelegate, this.onCreateGroupCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginLeaveGroup(LeaveGroupRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginLeaveGroup(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginLeaveGroup(string Token, string GroupID, System.AsyncCallback callback, object asyncState) {
        LeaveGroupRequest2 inValue = new LeaveGroupRequest2();
        inValue.Token = Token;
        inValue.GroupID = GroupID;
        return ((SPServiceClassHttpPost)(this)).BeginLeaveGroup(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    LeaveGroupResponse2 SPServiceClassHttpPost.EndLeaveGroup(System.IAsyncResult result) {
        return base.Channel.EndLeaveGroup(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndLeaveGroup(System.IAsyncResult result) {
        LeaveGroupResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndLeaveGroup(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginLeaveGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string GroupID = ((string)(inValues[1]));
        return this.BeginLeaveGroup(Token, GroupID, callback, asyncState);
    }
    
    private object[] OnEndLeaveGroup(System.IAsyncResult result) {
        string retVal = this.EndLeaveGroup(result);
        return new object[] {
                retVal};
    }
    
    private void OnLeaveGroupCompleted(object state) {
        if ((this.LeaveGroupCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.LeaveGroupCompleted(this, new LeaveGroupCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void LeaveGroupAsync(string Token, string GroupID) {
        this.LeaveGroupAsync(Token, GroupID, null);
    }
    
    public void LeaveGroupAsync(string Token, string GroupID, object userState) {
        if ((this.onBeginLeaveGroupDelegate == null)) {
            this.onBeginLeaveGroupDelegate = new BeginOperationDelegate(this.OnBeginLeaveGroup);
        }
        if ((this.onEndLeaveGroupDelegate == null)) {
            this.onEndLeaveGroupDelegate = new EndOperationDelegate(this.OnEndLeaveGroup);
        }
        if ((this.onLeaveGroupCompletedDelegate == null)) {
            this.onLeaveGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLeaveGroupCompleted);
        }
        base.InvokeAsync(this.onBeginLeaveGroupDelegate, new object[] {
                    Token,
                    GroupID}, this.onEndLeaveGroupDelegate, this.onLeaveGroupCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginYourData(YourDataRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginYourData(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginYourData(string Token, string fromDate, string toDate, System.AsyncCallback callback, object asyncState) {
        YourDataRequest2 inValue = new YourDataRequest2();
        inValue.Token = Token;
        inValue.fromDate = fromDate;
        inValue.toDate = toDate;
        return ((SPServiceClassHttpPost)(this)).BeginYourData(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    YourDataResponse2 SPServiceClassHttpPost.EndYourData(System.IAsyncResult result) {
        return base.Channel.EndYourData(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndYourData(System.IAsyncResult result) {
        YourDataResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndYourData(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginYourData(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string fromDate = ((string)(inValues[1]));
        string toDate = ((string)(inValues[2]));
        return this.BeginYourData(Token, fromDate, toDate, callback, asyncState);
    }
    
    private object[] OnEndYourData(System.IAsyncResult result) {
        string retVal = this.EndYourData(result);
        return new object[] {
                retVal};
    }
    
    private void OnYourDataCompleted(object state) {
        if ((this.YourDataCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.YourDataCompleted(this, new YourDataCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void YourDataAsync(string Token, string fromDate, string toDate) {
        this.YourDataAsync(Token, fromDate, toDate, null);
    }
    
    public void YourDataAsync(string Token, string fromDate, string toDate, object userState) {
        if ((this.onBeginYourDataDelegate == null)) {
            this.onBeginYourDataDelegate = new BeginOperationDelegate(this.OnBeginYourData);
        }
        if ((this.onEndYourDataDelegate == null)) {
            this.onEndYourDataDelegate = new EndOperationDelegate(this.OnEndYourData);
        }
        if ((this.onYourDataCompletedDelegate == null)) {
            this.onYourDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnYourDataCompleted);
        }
        base.InvokeAsync(this.onBeginYourDataDelegate, new object[] {
                    Token,
                    fromDate,
                    toDate}, this.onEndYourDataDelegate, this.onYourDataCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginRewardPoints(RewardPointsRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginRewardPoints(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginRewardPoints(string Token, System.AsyncCallback callback, object asyncState) {
        RewardPointsRequest2 inValue = new RewardPointsRequest2();
        inValue.Token = Token;
        return ((SPServiceClassHttpPost)(this)).BeginRewardPoints(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    RewardPointsResponse2 SPServiceClassHttpPost.EndRewardPoints(System.IAsyncResult result) {
        return base.Channel.EndRewardPoints(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndRewardPoints(System.IAsyncResult result) {
        RewardPointsResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndRewardPoints(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginRewardPoints(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        return this.BeginRewardPoints(Token, callback, asyncState);
    }
    
    private object[] OnEndRewardPoints(System.IAsyncResult result) {
        string retVal = this.EndRewardPoints(result);
        return new object[] {
                retVal};
    }
    
    private void OnRewardPointsCompleted(object state) {
        if ((this.RewardPointsCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.RewardPointsCompleted(this, new RewardPointsCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void RewardPointsAsync(string Token) {
        this.RewardPointsAsync(Token, null);
    }
    
    public void RewardPointsAsync(string Token, object userState) {
        if ((this.onBeginRewardPointsDelegate == null)) {
            this.onBeginRewardPointsDelegate = new BeginOperationDelegate(this.OnBeginRewardPoints);
        }
        if ((this.onEndRewardPointsDelegate == null)) {
            this.onEndRewardPointsDelegate = new EndOperationDelegate(this.OnEndRewardPoints);
        }
        if ((this.onRewardPointsCompletedDelegate == null)) {
            this.onRewardPointsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRewardPointsCompleted);
        }
        base.InvokeAsync(this.onBeginRewardPointsDelegate, new object[] {
                    Token}, this.onEndRewardPointsDelegate, this.onRewardPointsCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginDonateRewards(DonateRewardsRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginDonateRewards(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginDonateRewards(string Token, string GroupID, string DonatedPoints, System.AsyncCallback callback, object asyncState) {
        DonateRewardsRequest2 inValue = new DonateRewardsRequest2();
        inValue.Token = Token;
        inValue.GroupID = GroupID;
        inValue.DonatedPoints = DonatedPoints;
        return ((SPServiceClassHttpPost)(this)).BeginDonateRewards(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    DonateRewardsResponse2 SPServiceClassHttpPost.EndDonateRewards(System.IAsyncResult result) {
        return base.Channel.EndDonateRewards(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndDonateRewards(System.IAsyncResult result) {
        DonateRewardsResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndDonateRewards(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginDonateRewards(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string GroupID = ((string)(inValues[1]));
        string DonatedPoints = ((string)(inValues[2]));
        return this.BeginDonateRewards(Token, GroupID, DonatedPoints, callback, asyncState);
    }
    
    private object[] OnEndDonateRewards(System.IAsyncResult result) {
        string retVal = this.EndDonateRewards(result);
        return new object[] {
                retVal};
    }
    
    private void OnDonateRewardsCompleted(object state) {
        if ((this.DonateRewardsCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.DonateRewardsCompleted(this, new DonateRewardsCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void DonateRewardsAsync(string Token, string GroupID, string DonatedPoints) {
        this.DonateRewardsAsync(Token, GroupID, DonatedPoints, null);
    }
    
    public void DonateRewardsAsync(string Token, string GroupID, string DonatedPoints, object userState) {
        if ((this.onBeginDonateRewardsDelegate == null)) {
            this.onBeginDonateRewardsDelegate = new BeginOperationDelegate(this.OnBeginDonateRewards);
        }
        if ((this.onEndDonateRewardsDelegate == null)) {
            this.onEndDonateRewardsDelegate = new EndOperationDelegate(this.OnEndDonateRewards);
        }
        if ((this.onDonateRewardsCompletedDelegate == null)) {
            this.onDonateRewardsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDonateRewardsCompleted);
        }
        base.InvokeAsync(this.onBeginDonateRewardsDelegate, new object[] {
                    Token,
                    GroupID,
                    DonatedPoints}, this.onEndDonateRewardsDelegate, this.onDonateRewardsCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginGetGroupMessages(GetGroupMessagesRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetGroupMessages(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginGetGroupMessages(string Token, string GroupID, string SinceDate, System.AsyncCallback callback, object asyncState) {
        GetGroupMessagesRequest2 inValue = new GetGroupMessagesRequest2();
        inValue.Token = Token;
        inValue.GroupID = GroupID;
        inValue.SinceDate = SinceDate;
        return ((SPServiceClassHttpPost)(this)).BeginGetGroupMessages(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetGroupMessagesResponse2 SPServiceClassHttpPost.EndGetGroupMessages(System.IAsyncResult result) {
        return base.Channel.EndGetGroupMessages(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndGetGroupMessages(System.IAsyncResult result) {
        GetGroupMessagesResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndGetGroupMessages(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginGetGroupMessages(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string GroupID = ((string)(inValues[1]));
        string SinceDate = ((string)(inValues[2]));
        return this.BeginGetGroupMessages(Token, GroupID, SinceDate, callback, asyncState);
    }
    
    private object[] OnEndGetGroupMessages(System.IAsyncResult result) {
        string retVal = this.EndGetGroupMessages(result);
        return new object[] {
                retVal};
    }
    
    private void OnGetGroupMessagesCompleted(object state) {
        if ((this.GetGroupMessagesCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.GetGroupMessagesCompleted(this, new GetGroupMessagesCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void GetGroupMessagesAsync(string Token, string GroupID, string SinceDate) {
        this.GetGroupMessagesAsync(Token, GroupID, SinceDate, null);
    }
    
    public void GetGroupMessagesAsync(string Token, string GroupID, string SinceDate, object userState) {
        if ((this.onBeginGetGroupMessagesDelegate == null)) {
            this.onBeginGetGroupMessagesDelegate = new BeginOperationDelegate(this.OnBeginGetGroupMessages);
        }
        if ((this.onEndGetGroupMessagesDelegate == null)) {
            this.onEndGetGroupMessagesDelegate = new EndOperationDelegate(this.OnEndGetGroupMessages);
        }
        if ((this.onGetGroupMessagesCompletedDelegate == null)) {
            this.onGetGroupMessagesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetGroupMessagesCompleted);
        }
        base.InvokeAsync(this.onBeginGetGroupMessagesDelegate, new object[] {
                    Token,
                    GroupID,
                    SinceDate}, this.onEndGetGroupMessagesDelegate, this.onGetGroupMessagesCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginGetUserMessages(GetUserMessagesRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetUserMessages(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginGetUserMessages(string Token, string SinceDate, System.AsyncCallback callback, object asyncState) {
        GetUserMessagesRequest2 inValue = new GetUserMessagesRequest2();
        inValue.Token = Token;
        inValue.SinceDate = SinceDate;
        return ((SPServiceClassHttpPost)(this)).BeginGetUserMessages(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetUserMessagesResponse2 SPServiceClassHttpPost.EndGetUserMessages(System.IAsyncResult result) {
        return base.Channel.EndGetUserMessages(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndGetUserMessages(System.IAsyncResult result) {
        GetUserMessagesResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndGetUserMessages(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginGetUserMessages(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string SinceDate = ((string)(inValues[1]));
        return this.BeginGetUserMessages(Token, SinceDate, callback, asyncState);
    }
    
    private object[] OnEndGetUserMessages(System.IAsyncResult result) {
        string retVal = this.EndGetUserMessages(result);
        return new object[] {
                retVal};
    }
    
    private void OnGetUserMessagesCompleted(object state) {
        if ((this.GetUserMessagesCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.GetUserMessagesCompleted(this, new GetUserMessagesCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void GetUserMessagesAsync(string Token, string SinceDate) {
        this.GetUserMessagesAsync(Token, SinceDate, null);
    }
    
    public void GetUserMessagesAsync(string Token, string SinceDate, object userState) {
        if ((this.onBeginGetUserMessagesDelegate == null)) {
            this.onBeginGetUserMessagesDelegate = new BeginOperationDelegate(this.OnBeginGetUserMessages);
        }
        if ((this.onEndGetUserMessagesDelegate == null)) {
            this.onEndGetUserMessagesDelegate = new EndOperationDelegate(this.OnEndGetUserMessages);
        }
        if ((this.onGetUserMessagesCompletedDelegate == null)) {
            this.onGetUserMessagesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUserMessagesCompleted);
        }
        base.InvokeAsync(this.onBeginGetUserMessagesDelegate, new object[] {
                    Token,
                    SinceDate}, this.onEndGetUserMessagesDelegate, this.onGetUserMessagesCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginGetMessageComments(GetMessageCommentsRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetMessageComments(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginGetMessageComments(string Token, string MessageID, string SinceDate, System.AsyncCallback callback, object asyncState) {
        GetMessageCommentsRequest2 inValue = new GetMessageCommentsRequest2();
        inValue.Token = Token;
        inValue.MessageID = MessageID;
        inValue.SinceDate = SinceDate;
        return ((SPServiceClassHttpPost)(this)).BeginGetMessageComments(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetMessageCommentsResponse2 SPServiceClassHttpPost.EndGetMessageComments(System.IAsyncResult result) {
        return base.Channel.EndGetMessageComments(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndGetMessageComments(System.IAsyncResult result) {
        GetMessageCommentsResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndGetMessageComments(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginGetMessageComments(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string MessageID = ((string)(inValues[1]));
        string SinceDate = ((string)(inValues[2]));
        return this.BeginGetMessageComments(Token, MessageID, SinceDate, callback, asyncState);
    }
    
    private object[] OnEndGetMessageComments(System.IAsyncResult result) {
        string retVal = this.EndGetMessageComments(result);
        return new object[] {
                retVal};
    }
    
    private void OnGetMessageCommentsCompleted(object state) {
        if ((this.GetMessageCommentsCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.GetMessageCommentsCompleted(this, new GetMessageCommentsCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void GetMessageCommentsAsync(string Token, string MessageID, string SinceDate) {
        this.GetMessageCommentsAsync(Token, MessageID, SinceDate, null);
    }
    
    public void GetMessageCommentsAsync(string Token, string MessageID, string SinceDate, object userState) {
        if ((this.onBeginGetMessageCommentsDelegate == null)) {
            this.onBeginGetMessageCommentsDelegate = new BeginOperationDelegate(this.OnBeginGetMessageComments);
        }
        if ((this.onEndGetMessageCommentsDelegate == null)) {
            this.onEndGetMessageCommentsDelegate = new EndOperationDelegate(this.OnEndGetMessageComments);
        }
        if ((this.onGetMessageCommentsCompletedDelegate == null)) {
            this.onGetMessageCommentsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetMessageCommentsCompleted);
        }
        base.InvokeAsync(this.onBeginGetMessageCommentsDelegate, new object[] {
                    Token,
                    MessageID,
                    SinceDate}, this.onEndGetMessageCommentsDelegate, this.onGetMessageCommentsCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginMessageSubmit(MessageSubmitRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginMessageSubmit(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginMessageSubmit(string Token, string GroupID, string MessageText, string ImageBASE64, string ParentID, System.AsyncCallback callback, object asyncState) {
        MessageSubmitRequest2 inValue = new MessageSubmitRequest2();
        inValue.Token = Token;
        inValue.GroupID = GroupID;
        inValue.MessageText = MessageText;
        inValue.ImageBASE64 = ImageBASE64;
        inValue.ParentID = ParentID;
        return ((SPServiceClassHttpPost)(this)).BeginMessageSubmit(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    MessageSubmitResponse2 SPServiceClassHttpPost.EndMessageSubmit(System.IAsyncResult result) {
        return base.Channel.EndMessageSubmit(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndMessageSubmit(System.IAsyncResult result) {
        MessageSubmitResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndMessageSubmit(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginMessageSubmit(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string GroupID = ((string)(inValues[1]));
        string MessageText = ((string)(inValues[2]));
        string ImageBASE64 = ((string)(inValues[3]));
        string ParentID = ((string)(inValues[4]));
        return this.BeginMessageSubmit(Token, GroupID, MessageText, ImageBASE64, ParentID, callback, asyncState);
    }
    
    private object[] OnEndMessageSubmit(System.IAsyncResult result) {
        string retVal = this.EndMessageSubmit(result);
        return new object[] {
                retVal};
    }
    
    private void OnMessageSubmitCompleted(object state) {
        if ((this.MessageSubmitCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.MessageSubmitCompleted(this, new MessageSubmitCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void MessageSubmitAsync(string Token, string GroupID, string MessageText, string ImageBASE64, string ParentID) {
        this.MessageSubmitAsync(Token, GroupID, MessageText, ImageBASE64, ParentID, null);
    }
    
    public void MessageSubmitAsync(string Token, string GroupID, string MessageText, string ImageBASE64, string ParentID, object userState) {
        if ((this.onBeginMessageSubmitDelegate == null)) {
            this.onBeginMessageSubmitDelegate = new BeginOperationDelegate(this.OnBeginMessageSubmit);
        }
        if ((this.onEndMessageSubmitDelegate == null)) {
            this.onEndMessageSubmitDelegate = new EndOperationDelegate(this.OnEndMessageSubmit);
        }
        if ((this.onMessageSubmitCompletedDelegate == null)) {
            this.onMessageSubmitCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnMessageSubmitCompleted);
        }
        base.InvokeAsync(this.onBeginMessageSubmitDelegate, new object[] {
                    Token,
                    GroupID,
                    MessageText,
                    ImageBASE64,
                    ParentID}, this.onEndMessageSubmitDelegate, this.onMessageSubmitCompletedDelegate, userState);
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginGetPublishedAdventures(GetPublishedAdventuresRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetPublishedAdventures(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginGetPublishedAdventures(string Token, System.AsyncCallback callback, object asyncState) {
        GetPublishedAdventuresRequest2 inValue = new GetPublishedAdventuresRequest2();
        inValue.Token = Token;
        return ((SPServiceClassHttpPost)(this)).BeginGetPublishedAdventures(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetPublishedAdventuresResponse2 SPServiceClassHttpPost.EndGetPublishedAdventures(System.IAsyncResult result) {
        return base.Channel.EndGetPublishedAdventures(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndGetPublishedAdventures(System.IAsyncResult result) {
        GetPublishedAdventuresResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndGetPublishedAdventures(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginGetPublishedAdventures(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        return this.BeginGetPublishedAdventures(Token, callback, asyncState);
    }
    
    private object[] OnEndGetPublishedAdventures(System.IAsyncResult result) {
        string retVal = this.EndGetPublishedAdventures(result);
        return new object[] {
                retVal};
    }
    
    private void OnGetPublishedAdventuresCompleted(object state) {
        if ((this.GetPublishedAdventuresCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.GetPublishedAdventuresCompleted(this, new GetPublishedAdventuresCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void GetPublishedAdventuresAsync(string Token) {
        this.GetPublishedAdventuresAsync(Token, null);
    }
    
    public void GetPublishedAdventuresAsync(string Token, object userState) {
        if ((this.onBeginGetPublishedAdventuresDelegate == null)) {
            this.onBeginGetPublishedAdventuresDelegate = new BeginOperationDelegate(this.OnBeginGetPublishedAdventures);
        }
        if ((this.onEndGetPublishedAdventuresDelegate == null)) {
            this.onEndGetPublishedAdventuresDelegate = new EndOperationDelegate(this.OnEndGetPublishedAdventures);
        }
        if ((this.onGetPublishedAdventuresCompletedDelegate == null)) {
            this.onGetPublishedAdventuresCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetPublishedAdventuresCompleted);
        }
        base.InvokeAsync(this.onBeginGetPublishedAdventuresDelegate, new object[] {
                    Token}, this.onEndGetPublishedAdventuresDelegate, this.onGetPublishedAdventuresCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult SPServiceClassHttpPost.BeginGetAdventureRoute(GetAdventureRouteRequest2 request, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAdventureRoute(request, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private System.IAsyncResult BeginGetAdventureRoute(string Token, string AdventureID, System.AsyncCallback callback, object asyncState) {
        GetAdventureRouteRequest2 inValue = new GetAdventureRouteRequest2();
        inValue.Token = Token;
        inValue.AdventureID = AdventureID;
        return ((SPServiceClassHttpPost)(this)).BeginGetAdventureRoute(inValue, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    GetAdventureRouteResponse2 SPServiceClassHttpPost.EndGetAdventureRoute(System.IAsyncResult result) {
        return base.Channel.EndGetAdventureRoute(result);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    private string EndGetAdventureRoute(System.IAsyncResult result) {
        GetAdventureRouteResponse2 retVal = ((SPServiceClassHttpPost)(this)).EndGetAdventureRoute(result);
        return retVal.@string;
    }
    
    private System.IAsyncResult OnBeginGetAdventureRoute(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string Token = ((string)(inValues[0]));
        string AdventureID = ((string)(inValues[1]));
        return this.BeginGetAdventureRoute(Token, AdventureID, callback, asyncState);
    }
    
    private object[] OnEndGetAdventureRoute(System.IAsyncResult result) {
        string retVal = this.EndGetAdventureRoute(result);
        return new object[] {
                retVal};
    }
    
    private void OnGetAdventureRouteCompleted(object state) {
        if ((this.GetAdventureRouteCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.GetAdventureRouteCompleted(this, new GetAdventureRouteCompletedEventArgs2(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void GetAdventureRouteAsync(string Token, string AdventureID) {
        this.GetAdventureRouteAsync(Token, AdventureID, null);
    }
    
    public void GetAdventureRouteAsync(string Token, string AdventureID, object userState) {
        if ((this.onBeginGetAdventureRouteDelegate == null)) {
            this.onBeginGetAdventureRouteDelegate = new BeginOperationDelegate(this.OnBeginGetAdventureRoute);
        }
        if ((this.onEndGetAdventureRouteDelegate == null)) {
            this.onEndGetAdventureRouteDelegate = new EndOperationDelegate(this.OnEndGetAdventureRoute);
        }
        if ((this.onGetAdventureRouteCompletedDelegate == null)) {
            this.onGetAdventureRouteCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAdventureRouteCompleted);
        }
        base.InvokeAsync(this.onBeginGetAdventureRouteDelegate, new object[] {
                    Token,
                    AdventureID}, this.onEndGetAdventureRouteDelegate, this.onGetAdventureRouteCompletedDelegate, userState);
    }
    
    private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
        return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
    }
    
    private object[] OnEndOpen(System.IAsyncResult result) {
        ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
        return null;
    }
    
    private void OnOpenCompleted(object state) {
        if ((this.OpenCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void OpenAsync() {
        this.OpenAsync(null);
    }
    
    public void OpenAsync(object userState) {
        if ((this.onBeginOpenDelegate == null)) {
            this.onBeginOpenDelegate = new BeginOperationDelegate(this.OnBeginOpen);
        }
        if ((this.onEndOpenDelegate == null)) {
            this.onEndOpenDelegate = new EndOperationDelegate(this.OnEndOpen);
        }
        if ((this.onOpenCompletedDelegate == null)) {
            this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
        }
        base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
    }
    
    private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
        return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
    }
    
    private object[] OnEndClose(System.IAsyncResult result) {
        ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
        return null;
    }
    
    private void OnCloseCompleted(object state) {
        if ((this.CloseCompleted != null)) {
            InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
            this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void CloseAsync() {
        this.CloseAsync(null);
    }
    
    public void CloseAsync(object userState) {
        if ((this.onBeginCloseDelegate == null)) {
            this.onBeginCloseDelegate = new BeginOperationDelegate(this.OnBeginClose);
        }
        if ((this.onEndCloseDelegate == null)) {
            this.onEndCloseDelegate = new EndOperationDelegate(this.OnEndClose);
        }
        if ((this.onCloseCompletedDelegate == null)) {
            this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
        }
        base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
    }
    
    protected override SPServiceClassHttpPost CreateChannel() {
        return new SPServiceClassHttpPostClientChannel(this);
    }
    
    private class SPServiceClassHttpPostClientChannel : ChannelBase<SPServiceClassHttpPost>, SPServiceClassHttpPost {
        
        public SPServiceClassHttpPostClientChannel(System.ServiceModel.ClientBase<SPServiceClassHttpPost> client) : 
                base(client) {
        }
        
        public System.IAsyncResult BeginUpdateUser3(UpdateUser3Request2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("UpdateUser3", _args, callback, asyncState);
            return _result;
        }
        
        public UpdateUser3Response2 EndUpdateUser3(System.IAsyncResult result) {
            object[] _args = new object[0];
            UpdateUser3Response2 _result = ((UpdateUser3Response2)(base.EndInvoke("UpdateUser3", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginGetUserDetails3(GetUserDetails3Request2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("GetUserDetails3", _args, callback, asyncState);
            return _result;
        }
        
        public GetUserDetails3Response2 EndGetUserDetails3(System.IAsyncResult result) {
            object[] _args = new object[0];
            GetUserDetails3Response2 _result = ((GetUserDetails3Response2)(base.EndInvoke("GetUserDetails3", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginRegisterUser(RegisterUserRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("RegisterUser", _args, callback, asyncState);
            return _result;
        }
        
        public RegisterUserResponse2 EndRegisterUser(System.IAsyncResult result) {
            object[] _args = new object[0];
            RegisterUserResponse2 _result = ((RegisterUserResponse2)(base.EndInvoke("RegisterUser", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginUserEmailExists(UserEmailExistsRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("UserEmailExists", _args, callback, asyncState);
            return _result;
        }
        
        public UserEmailExistsResponse2 EndUserEmailExists(System.IAsyncResult result) {
            object[] _args = new object[0];
            UserEmailExistsResponse2 _result = ((UserEmailExistsResponse2)(base.EndInvoke("UserEmailExists", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginValidateId(ValidateIdRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("ValidateId", _args, callback, asyncState);
            return _result;
        }
        
        public ValidateIdResponse2 EndValidateId(System.IAsyncResult result) {
            object[] _args = new object[0];
            ValidateIdResponse2 _result = ((ValidateIdResponse2)(base.EndInvoke("ValidateId", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginValidateUser(ValidateUserRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("ValidateUser", _args, callback, asyncState);
            return _result;
        }
        
        public ValidateUserResponse2 EndValidateUser(System.IAsyncResult result) {
            object[] _args = new object[0];
            ValidateUserResponse2 _result = ((ValidateUserResponse2)(base.EndInvoke("ValidateUser", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginUpdateDiary(UpdateDiaryRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("UpdateDiary", _args, callback, asyncState);
            return _result;
        }
        
        public UpdateDiaryResponse2 EndUpdateDiary(System.IAsyncResult result) {
            object[] _args = new object[0];
            UpdateDiaryResponse2 _result = ((UpdateDiaryResponse2)(base.EndInvoke("UpdateDiary", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginGetFoodDiaryDataDaily(GetFoodDiaryDataDailyRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("GetFoodDiaryDataDaily", _args, callback, asyncState);
            return _result;
        }
        
        public GetFoodDiaryDataDailyResponse2 EndGetFoodDiaryDataDaily(System.IAsyncResult result) {
            object[] _args = new object[0];
            GetFoodDiaryDataDailyResponse2 _result = ((GetFoodDiaryDataDailyResponse2)(base.EndInvoke("GetFoodDiaryDataDaily", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginUploadData(UploadDataRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("UploadData", _args, callback, asyncState);
            return _result;
        }
        
        public UploadDataResponse2 EndUploadData(System.IAsyncResult result) {
            object[] _args = new object[0];
            UploadDataResponse2 _result = ((UploadDataResponse2)(base.EndInvoke("UploadData", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginInviteUserToGroup(InviteUserToGroupRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("InviteUserToGroup", _args, callback, asyncState);
            return _result;
        }
        
        public InviteUserToGroupResponse2 EndInviteUserToGroup(System.IAsyncResult result) {
            object[] _args = new object[0];
            InviteUserToGroupResponse2 _result = ((InviteUserToGroupResponse2)(base.EndInvoke("InviteUserToGroup", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginJoinGroup(JoinGroupRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("JoinGroup", _args, callback, asyncState);
            return _result;
        }
        
        public JoinGroupResponse2 EndJoinGroup(System.IAsyncResult result) {
            object[] _args = new object[0];
            JoinGroupResponse2 _result = ((JoinGroupResponse2)(base.EndInvoke("JoinGroup", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginGetGroups(GetGroupsRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("GetGroups", _args, callback, asyncState);
            return _result;
        }
        
        public GetGroupsResponse2 EndGetGroups(System.IAsyncResult result) {
            object[] _args = new object[0];
            GetGroupsResponse2 _result = ((GetGroupsResponse2)(base.EndInvoke("GetGroups", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginGetGroupDataSummary(GetGroupDataSummaryRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("GetGroupDataSummary", _args, callback, asyncState);
            return _result;
        }
        
        public GetGroupDataSummaryResponse2 EndGetGroupDataSummary(System.IAsyncResult result) {
            object[] _args = new object[0];
            GetGroupDataSummaryResponse2 _result = ((GetGroupDataSummaryResponse2)(base.EndInvoke("GetGroupDataSummary", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginSearchGroups(SearchGroupsRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("SearchGroups", _args, callback, asyncState);
            return _result;
        }
        
        public SearchGroupsResponse2 EndSearchGroups(System.IAsyncResult result) {
            object[] _args = new object[0];
            SearchGroupsResponse2 _result = ((SearchGroupsResponse2)(base.EndInvoke("SearchGroups", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginCreateGroup(CreateGroupRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("CreateGroup", _args, callback, asyncState);
            return _result;
        }
        
        public CreateGroupResponse2 EndCreateGroup(System.IAsyncResult result) {
            object[] _args = new object[0];
            CreateGroupResponse2 _result = ((CreateGroupResponse2)(base.EndInvoke("CreateGroup", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginLeaveGroup(LeaveGroupRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("LeaveGroup", _args, callback, asyncState);
            return _result;
        }
        
        public LeaveGroupResponse2 EndLeaveGroup(System.IAsyncResult result) {
            object[] _args = new object[0];
            LeaveGroupResponse2 _result = ((LeaveGroupResponse2)(base.EndInvoke("LeaveGroup", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginYourData(YourDataRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("YourData", _args, callback, asyncState);
            return _result;
        }
        
        public YourDataResponse2 EndYourData(System.IAsyncResult result) {
            object[] _args = new object[0];
            YourDataResponse2 _result = ((YourDataResponse2)(base.EndInvoke("YourData", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginRewardPoints(RewardPointsRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("RewardPoints", _args, callback, asyncState);
            return _result;
        }
        
        public RewardPointsResponse2 EndRewardPoints(System.IAsyncResult result) {
            object[] _args = new object[0];
            RewardPointsResponse2 _result = ((RewardPointsResponse2)(base.EndInvoke("RewardPoints", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginDonateRewards(DonateRewardsRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("DonateRewards", _args, callback, asyncState);
            return _result;
        }
        
        public DonateRewardsResponse2 EndDonateRewards(System.IAsyncResult result) {
            object[] _args = new object[0];
            DonateRewardsResponse2 _result = ((DonateRewardsResponse2)(base.EndInvoke("DonateRewards", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginGetGroupMessages(GetGroupMessagesRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("GetGroupMessages", _args, callback, asyncState);
            return _result;
        }
        
        public GetGroupMessagesResponse2 EndGetGroupMessages(System.IAsyncResult result) {
            object[] _args = new object[0];
            GetGroupMessagesResponse2 _result = ((GetGroupMessagesResponse2)(base.EndInvoke("GetGroupMessages", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginGetUserMessages(GetUserMessagesRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("GetUserMessages", _args, callback, asyncState);
            return _result;
        }
        
        public GetUserMessagesResponse2 EndGetUserMessages(System.IAsyncResult result) {
            object[] _args = new object[0];
            GetUserMessagesResponse2 _result = ((GetUserMessagesResponse2)(base.EndInvoke("GetUserMessages", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginGetMessageComments(GetMessageCommentsRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("GetMessageComments", _args, callback, asyncState);
            return _result;
        }
        
        public GetMessageCommentsResponse2 EndGetMessageComments(System.IAsyncResult result) {
            object[] _args = new object[0];
            GetMessageCommentsResponse2 _result = ((GetMessageCommentsResponse2)(base.EndInvoke("GetMessageComments", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginMessageSubmit(MessageSubmitRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("MessageSubmit", _args, callback, asyncState);
            return _result;
        }
        
        public MessageSubmitResponse2 EndMessageSubmit(System.IAsyncResult result) {
            object[] _args = new object[0];
            MessageSubmitResponse2 _result = ((MessageSubmitResponse2)(base.EndInvoke("MessageSubmit", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginGetPublishedAdventures(GetPublishedAdventuresRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("GetPublishedAdventures", _args, callback, asyncState);
            return _result;
        }
        
        public GetPublishedAdventuresResponse2 EndGetPublishedAdventures(System.IAsyncResult result) {
            object[] _args = new object[0];
            GetPublishedAdventuresResponse2 _result = ((GetPublishedAdventuresResponse2)(base.EndInvoke("GetPublishedAdventures", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginGetAdventureRoute(GetAdventureRouteRequest2 request, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = request;
            System.IAsyncResult _result = base.BeginInvoke("GetAdventureRoute", _args, callback, asyncState);
            return _result;
        }
        
        public GetAdventureRouteResponse2 EndGetAdventureRoute(System.IAsyncResult result) {
            object[] _args = new object[0];
            GetAdventureRouteResponse2 _result = ((GetAdventureRouteResponse2)(base.EndInvoke("GetAdventureRoute", _args, result)));
            return _result;
        }
    }
}
#pragma warning restore 1591
