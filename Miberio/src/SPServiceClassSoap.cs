namespace Miberio {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://weldeno.co.uk", ConfigurationName="SPServiceClassSoap")]
    public interface SPServiceClassSoap {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/UpdateUser3", ReplyAction="*")]
        System.IAsyncResult BeginUpdateUser3(UpdateUser3Request request, System.AsyncCallback callback, object asyncState);
        
        UpdateUser3Response EndUpdateUser3(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/GetUserDetails3", ReplyAction="*")]
        System.IAsyncResult BeginGetUserDetails3(GetUserDetails3Request request, System.AsyncCallback callback, object asyncState);
        
        GetUserDetails3Response EndGetUserDetails3(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/RegisterUser", ReplyAction="*")]
        System.IAsyncResult BeginRegisterUser(RegisterUserRequest request, System.AsyncCallback callback, object asyncState);
        
        RegisterUserResponse EndRegisterUser(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/UserEmailExists", ReplyAction="*")]
        System.IAsyncResult BeginUserEmailExists(UserEmailExistsRequest request, System.AsyncCallback callback, object asyncState);
        
        UserEmailExistsResponse EndUserEmailExists(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/ValidateId", ReplyAction="*")]
        System.IAsyncResult BeginValidateId(ValidateIdRequest request, System.AsyncCallback callback, object asyncState);
        
        ValidateIdResponse EndValidateId(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/ValidateUser", ReplyAction="*")]
        System.IAsyncResult BeginValidateUser(ValidateUserRequest request, System.AsyncCallback callback, object asyncState);
        
        ValidateUserResponse EndValidateUser(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/UpdateDiary", ReplyAction="*")]
        System.IAsyncResult BeginUpdateDiary(UpdateDiaryRequest request, System.AsyncCallback callback, object asyncState);
        
        UpdateDiaryResponse EndUpdateDiary(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/GetFoodDiaryDataDaily", ReplyAction="*")]
        System.IAsyncResult BeginGetFoodDiaryDataDaily(GetFoodDiaryDataDailyRequest request, System.AsyncCallback callback, object asyncState);
        
        GetFoodDiaryDataDailyResponse EndGetFoodDiaryDataDaily(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/UploadData", ReplyAction="*")]
        System.IAsyncResult BeginUploadData(UploadDataRequest request, System.AsyncCallback callback, object asyncState);
        
        UploadDataResponse EndUploadData(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/InviteUserToGroup", ReplyAction="*")]
        System.IAsyncResult BeginInviteUserToGroup(InviteUserToGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        InviteUserToGroupResponse EndInviteUserToGroup(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/JoinGroup", ReplyAction="*")]
        System.IAsyncResult BeginJoinGroup(JoinGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        JoinGroupResponse EndJoinGroup(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/GetGroups", ReplyAction="*")]
        System.IAsyncResult BeginGetGroups(GetGroupsRequest request, System.AsyncCallback callback, object asyncState);
        
        GetGroupsResponse EndGetGroups(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/GetGroupDataSummary", ReplyAction="*")]
        System.IAsyncResult BeginGetGroupDataSummary(GetGroupDataSummaryRequest request, System.AsyncCallback callback, object asyncState);
        
        GetGroupDataSummaryResponse EndGetGroupDataSummary(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/SearchGroups", ReplyAction="*")]
        System.IAsyncResult BeginSearchGroups(SearchGroupsRequest request, System.AsyncCallback callback, object asyncState);
        
        SearchGroupsResponse EndSearchGroups(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/CreateGroup", ReplyAction="*")]
        System.IAsyncResult BeginCreateGroup(CreateGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        CreateGroupResponse EndCreateGroup(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/LeaveGroup", ReplyAction="*")]
        System.IAsyncResult BeginLeaveGroup(LeaveGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        LeaveGroupResponse EndLeaveGroup(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/YourData", ReplyAction="*")]
        System.IAsyncResult BeginYourData(YourDataRequest request, System.AsyncCallback callback, object asyncState);
        
        YourDataResponse EndYourData(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/RewardPoints", ReplyAction="*")]
        System.IAsyncResult BeginRewardPoints(RewardPointsRequest request, System.AsyncCallback callback, object asyncState);
        
        RewardPointsResponse EndRewardPoints(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/DonateRewards", ReplyAction="*")]
        System.IAsyncResult BeginDonateRewards(DonateRewardsRequest request, System.AsyncCallback callback, object asyncState);
        
        DonateRewardsResponse EndDonateRewards(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/GetGroupMessages", ReplyAction="*")]
        System.IAsyncResult BeginGetGroupMessages(GetGroupMessagesRequest request, System.AsyncCallback callback, object asyncState);
        
        GetGroupMessagesResponse EndGetGroupMessages(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/GetUserMessages", ReplyAction="*")]
        System.IAsyncResult BeginGetUserMessages(GetUserMessagesRequest request, System.AsyncCallback callback, object asyncState);
        
        GetUserMessagesResponse EndGetUserMessages(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/GetMessageComments", ReplyAction="*")]
        System.IAsyncResult BeginGetMessageComments(GetMessageCommentsRequest request, System.AsyncCallback callback, object asyncState);
        
        GetMessageCommentsResponse EndGetMessageComments(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/MessageSubmit", ReplyAction="*")]
        System.IAsyncResult BeginMessageSubmit(MessageSubmitRequest request, System.AsyncCallback callback, object asyncState);
        
        MessageSubmitResponse EndMessageSubmit(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "http://weldeno.co.uk/GetPublishedAdventures", ReplyAction = "*")]
        System.IAsyncResult BeginGetPublishedAdventures(GetPublishedAdventuresRequest request, System.AsyncCallback callback, object asyncState);
        
        GetPublishedAdventuresResponse EndGetPublishedAdventures(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://weldeno.co.uk/GetAdventureRoute", ReplyAction="*")]
        System.IAsyncResult BeginGetAdventureRoute(GetAdventureRouteRequest request, System.AsyncCallback callback, object asyncState);
        
        GetAdventureRouteResponse EndGetAdventureRoute(System.IAsyncResult result);
    }
}
