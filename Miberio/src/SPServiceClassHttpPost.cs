namespace Miberio {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://weldeno.co.uk", ConfigurationName="SPServiceClassHttpPost")]
    public interface SPServiceClassHttpPost {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/UpdateUser3Request", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/UpdateUser3Response")]
        System.IAsyncResult BeginUpdateUser3(UpdateUser3Request2 request, System.AsyncCallback callback, object asyncState);
        
        UpdateUser3Response2 EndUpdateUser3(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/GetUserDetails3Request", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/GetUserDetails3Response")]
        System.IAsyncResult BeginGetUserDetails3(GetUserDetails3Request2 request, System.AsyncCallback callback, object asyncState);
        
        GetUserDetails3Response2 EndGetUserDetails3(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/RegisterUserRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/RegisterUserResponse")]
        System.IAsyncResult BeginRegisterUser(RegisterUserRequest2 request, System.AsyncCallback callback, object asyncState);
        
        RegisterUserResponse2 EndRegisterUser(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/UserEmailExistsRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/UserEmailExistsResponse")]
        System.IAsyncResult BeginUserEmailExists(UserEmailExistsRequest2 request, System.AsyncCallback callback, object asyncState);
        
        UserEmailExistsResponse2 EndUserEmailExists(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/ValidateIdRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/ValidateIdResponse")]
        System.IAsyncResult BeginValidateId(ValidateIdRequest2 request, System.AsyncCallback callback, object asyncState);
        
        ValidateIdResponse2 EndValidateId(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/ValidateUserRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/ValidateUserResponse")]
        System.IAsyncResult BeginValidateUser(ValidateUserRequest2 request, System.AsyncCallback callback, object asyncState);
        
        ValidateUserResponse2 EndValidateUser(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/UpdateDiaryRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/UpdateDiaryResponse")]
        System.IAsyncResult BeginUpdateDiary(UpdateDiaryRequest2 request, System.AsyncCallback callback, object asyncState);
        
        UpdateDiaryResponse2 EndUpdateDiary(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/GetFoodDiaryDataDailyRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/GetFoodDiaryDataDailyResponse")]
        System.IAsyncResult BeginGetFoodDiaryDataDaily(GetFoodDiaryDataDailyRequest2 request, System.AsyncCallback callback, object asyncState);
        
        GetFoodDiaryDataDailyResponse2 EndGetFoodDiaryDataDaily(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/UploadDataRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/UploadDataResponse")]
        System.IAsyncResult BeginUploadData(UploadDataRequest2 request, System.AsyncCallback callback, object asyncState);
        
        UploadDataResponse2 EndUploadData(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/InviteUserToGroupRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/InviteUserToGroupResponse")]
        System.IAsyncResult BeginInviteUserToGroup(InviteUserToGroupRequest2 request, System.AsyncCallback callback, object asyncState);
        
        InviteUserToGroupResponse2 EndInviteUserToGroup(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/JoinGroupRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/JoinGroupResponse")]
        System.IAsyncResult BeginJoinGroup(JoinGroupRequest2 request, System.AsyncCallback callback, object asyncState);
        
        JoinGroupResponse2 EndJoinGroup(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/GetGroupsRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/GetGroupsResponse")]
        System.IAsyncResult BeginGetGroups(GetGroupsRequest2 request, System.AsyncCallback callback, object asyncState);
        
        GetGroupsResponse2 EndGetGroups(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/GetGroupDataSummaryRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/GetGroupDataSummaryResponse")]
        System.IAsyncResult BeginGetGroupDataSummary(GetGroupDataSummaryRequest2 request, System.AsyncCallback callback, object asyncState);
        
        GetGroupDataSummaryResponse2 EndGetGroupDataSummary(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/SearchGroupsRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/SearchGroupsResponse")]
        System.IAsyncResult BeginSearchGroups(SearchGroupsRequest2 request, System.AsyncCallback callback, object asyncState);
        
        SearchGroupsResponse2 EndSearchGroups(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/CreateGroupRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/CreateGroupResponse")]
        System.IAsyncResult BeginCreateGroup(CreateGroupRequest2 request, System.AsyncCallback callback, object asyncState);
        
        CreateGroupResponse2 EndCreateGroup(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/LeaveGroupRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/LeaveGroupResponse")]
        System.IAsyncResult BeginLeaveGroup(LeaveGroupRequest2 request, System.AsyncCallback callback, object asyncState);
        
        LeaveGroupResponse2 EndLeaveGroup(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/YourDataRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/YourDataResponse")]
        System.IAsyncResult BeginYourData(YourDataRequest2 request, System.AsyncCallback callback, object asyncState);
        
        YourDataResponse2 EndYourData(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/RewardPointsRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/RewardPointsResponse")]
        System.IAsyncResult BeginRewardPoints(RewardPointsRequest2 request, System.AsyncCallback callback, object asyncState);
        
        RewardPointsResponse2 EndRewardPoints(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/DonateRewardsRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/DonateRewardsResponse")]
        System.IAsyncResult BeginDonateRewards(DonateRewardsRequest2 request, System.AsyncCallback callback, object asyncState);
        
        DonateRewardsResponse2 EndDonateRewards(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/GetGroupMessagesRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/GetGroupMessagesResponse")]
        System.IAsyncResult BeginGetGroupMessages(GetGroupMessagesRequest2 request, System.AsyncCallback callback, object asyncState);
        
        GetGroupMessagesResponse2 EndGetGroupMessages(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/GetUserMessagesRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/GetUserMessagesResponse")]
        System.IAsyncResult BeginGetUserMessages(GetUserMessagesRequest2 request, System.AsyncCallback callback, object asyncState);
        
        GetUserMessagesResponse2 EndGetUserMessages(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/GetMessageCommentsRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/GetMessageCommentsResponse")]
        System.IAsyncResult BeginGetMessageComments(GetMessageCommentsRequest2 request, System.AsyncCallback callback, object asyncState);
        
        GetMessageCommentsResponse2 EndGetMessageComments(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/MessageSubmitRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/MessageSubmitResponse")]
        System.IAsyncResult BeginMessageSubmit(MessageSubmitRequest2 request, System.AsyncCallback callback, object asyncState);
        
        MessageSubmitResponse2 EndMessageSubmit(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://weldeno.co.uk/SPServiceClassHttpPost/GetPublishedAdventuresRequest", ReplyAction = "http://weldeno.co.uk/SPServiceClassHttpPost/GetPublishedAdventuresResponse")]
        System.IAsyncResult BeginGetPublishedAdventures(GetPublishedAdventuresRequest2 request, System.AsyncCallback callback, object asyncState);
        
        GetPublishedAdventuresResponse2 EndGetPublishedAdventures(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SPServiceClassHttpPost/GetAdventureRouteRequest", ReplyAction="http://weldeno.co.uk/SPServiceClassHttpPost/GetAdventureRouteResponse")]
        System.IAsyncResult BeginGetAdventureRoute(GetAdventureRouteRequest2 request, System.AsyncCallback callback, object asyncState);
        
        GetAdventureRouteResponse2 EndGetAdventureRoute(System.IAsyncResult result);
    }

}
