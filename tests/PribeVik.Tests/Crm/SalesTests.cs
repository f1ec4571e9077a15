/*
 * Covers leads, pipelines, pipeline stages and opportunities through HTTP. PipelineAsync and
 * StageAsync create a pipeline or stage with sort order 1 and return its id. OpportunityAsync
 * chains a lead, a Sales pipeline with a New stage, and an opportunity on them, and returns the
 * client, the opportunity id and the pipeline id for the test to build on. An opportunity points
 * at both a pipeline and one of its stages, and moves are checked against that pair.
 */
using System.Net;
using PribeVik.Application.Crm.Services.Leads.Dtos;
using PribeVik.Application.Crm.Services.Opportunities.Dtos;
using PribeVik.Application.Crm.Services.Pipelines.Dtos;
using PribeVik.Application.Crm.Services.PipelineStages.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Tests.Crm;

public class SalesTests(ApiFactory api) : IClassFixture<ApiFactory>
{
    private static async Task<long> PipelineAsync(HttpClient client, string name)
        => (await client.PostAsync<CreatePipelineResDto>("api/Pipeline/CreatePipeline", new { name, sortOrder = 1 })).Result!.Id;

    private static async Task<long> StageAsync(HttpClient client, long pipelineId, string name)
        => (await client.PostAsync<CreatePipelineStageResDto>("api/PipelineStage/CreatePipelineStage", new { pipelineId, name, sortOrder = 1 })).Result!.Id;

    private async Task<(HttpClient Client, long Id, long Pipeline)> OpportunityAsync()
    {
        var client = await api.SignedInClientAsync();
        // The lead endpoint takes a multipart form, so the lead is created through CrmHttp.Form.
        // Its id then links the opportunity.
        var lead = await client.SendAsync<CreateLeadResDto>(HttpMethod.Post, "api/Lead/CreateLead", CrmHttp.Form(new { FirstName = "Bilal", Email = "bilal@test.local" }));
        var pipeline = await PipelineAsync(client, "Sales");
        var stage = await StageAsync(client, pipeline, "New");
        // The value 2500000.5 has a fraction, so the read-back checks that the decimal is kept
        // exactly.
        var created = await client.PostAsync<CreateOpportunityResDto>("api/Opportunity/CreateOpportunity",
            new { leadId = lead.Result!.Id, pipelineId = pipeline, pipelineStageId = stage, name = "Plot 12", value = 2500000.5m });
        Assert.True(created.IsSuccess, created.Message);
        return (client, created.Result!.Id, pipeline);
    }

    [Fact]
    public async Task Leads_CreateWithImage_ReadListUpdateKeepsImage_Delete()
    {
        var client = await api.SignedInClientAsync();
        var company = CrmHttp.Unique();
        // The unique company is used later as the search keyword. ProfileImageUrl names the file
        // part that becomes the lead's image.
        var id = (await client.SendAsync<CreateLeadResDto>(HttpMethod.Post, "api/Lead/CreateLead",
            CrmHttp.Form(new { FirstName = "Hina", Company = company, AssignedToUserId = 1 }, "ProfileImageUrl"))).Result!.Id;
        var url = $"api/Lead/GetLeadById?id={id}";
        var image = (await client.GetAsync<GetLeadResDto>(url)).Result!.ProfileImageUrl;
        Assert.StartsWith("http", image);

        // This update sends no file, so the profile image must survive it.
        Assert.True((await client.SendAsync<bool>(HttpMethod.Put, $"api/Lead/UpdateLead/{id}", CrmHttp.Form(new { FirstName = "Hina", Company = company, Source = "Web", IsActive = true }))).Result);
        var read = (await client.GetAsync<GetLeadResDto>(url)).Result!;
        // Only the part of each URL before '?' is compared, so a query string that differs between
        // reads does not fail the check.
        Assert.Equal(("Web", image!.Split('?')[0]), (read.Source, read.ProfileImageUrl!.Split('?')[0]));
        var list = await client.GetAsync<ResponseListDto<GetLeadListResDto>>($"api/Lead/GetLeads?Keyword={company}&SortBy=Company");
        Assert.Equal(id, Assert.Single(list.Result!.Items).Id);
        Assert.True((await client.DeleteJsonAsync($"api/Lead/DeleteLead/{id}")).Result);
    }

    [Fact]
    public async Task GetLeads_UnknownSortOrInvertedDates_BadRequest()
    {
        var client = await api.SignedInClientAsync();

        // Sorting by a field outside the allowed set, here Password, is refused with 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("api/Lead/GetLeads?SortBy=Password")).StatusCode);
        // A CreatedFrom later than CreatedTo is refused with 400 as well.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("api/Lead/GetLeads?CreatedFrom=2025-02-01&CreatedTo=2025-01-01")).StatusCode);
    }

    [Fact]
    public async Task Pipelines_CreateReadListUpdateDelete()
    {
        var client = await api.SignedInClientAsync();
        var name = CrmHttp.Unique();
        var id = await PipelineAsync(client, name);

        Assert.Equal(name, (await client.GetAsync<GetPipelineResDto>($"api/Pipeline/GetPipelineById?id={id}")).Result!.Name);
        // The new name is the old one plus x, so the keyword search by the old name still finds
        // it.
        Assert.True((await client.PutAsync<bool>($"api/Pipeline/UpdatePipeline/{id}", new { name = name + "x", description = "d" })).Result);
        var list = await client.GetAsync<ResponseListDto<GetPipelineListResDto>>($"api/Pipeline/GetPipelines?Keyword={name}");
        Assert.Equal("d", Assert.Single(list.Result!.Items).Description);
        Assert.True((await client.DeleteJsonAsync($"api/Pipeline/DeletePipeline/{id}")).Result);
        Assert.False((await client.GetAsync<GetPipelineResDto>($"api/Pipeline/GetPipelineById?id={id}")).IsSuccess);
    }

    [Fact]
    public async Task PipelineStages_CreateReadListUpdateDelete()
    {
        var client = await api.SignedInClientAsync();
        var pipeline = await PipelineAsync(client, "Stages");
        var first = await StageAsync(client, pipeline, "New");
        var second = await StageAsync(client, pipeline, "Won");

        Assert.Equal("Stages", (await client.GetAsync<GetPipelineStageResDto>($"api/PipelineStage/GetPipelineStageById?id={first}")).Result!.PipelineName);
        // Giving Won sort order 0 places it ahead of New at order 1, and the list reflects that
        // order.
        Assert.True((await client.PutAsync<bool>($"api/PipelineStage/UpdatePipelineStage/{second}", new { name = "Won", sortOrder = 0, color = "#0f0" })).Result);
        var list = await client.GetAsync<ResponseListDto<GetPipelineStageListResDto>>($"api/PipelineStage/GetPipelineStages?PipelineId={pipeline}");
        Assert.Equal(["Won", "New"], list.Result!.Items.Select(s => s.Name));
        Assert.True((await client.DeleteJsonAsync($"api/PipelineStage/DeletePipelineStage/{first}")).Result);
    }

    [Fact]
    public async Task Opportunities_CreateReadListUpdateDelete()
    {
        var (client, id, pipeline) = await OpportunityAsync();

        var read = (await client.GetAsync<GetOpportunityResDto>($"api/Opportunity/GetOpportunityById?id={id}")).Result!;
        Assert.Equal(("Bilal", "Sales", "New", 2500000.5m), (read.LeadName, read.PipelineName, read.PipelineStageName, read.Value));
        // Setting value 10 and status Won means the list filtered by this pipeline and status Won
        // returns just this opportunity.
        Assert.True((await client.PutAsync<bool>($"api/Opportunity/UpdateOpportunity/{id}", new { name = "Plot 12", value = 10, status = "Won" })).Result);
        var list = await client.GetAsync<ResponseListDto<GetOpportunityListResDto>>($"api/Opportunity/GetOpportunities?PipelineId={pipeline}&Status=Won");
        Assert.Equal(10m, Assert.Single(list.Result!.Items).Value);
        Assert.True((await client.DeleteJsonAsync($"api/Opportunity/DeleteOpportunity/{id}")).Result);
    }

    [Fact]
    public async Task MoveOpportunityStage_WithinPipelineOnly()
    {
        var (client, id, pipeline) = await OpportunityAsync();
        var next = await StageAsync(client, pipeline, "Negotiation");
        var foreign = await StageAsync(client, await PipelineAsync(client, "Other"), "Elsewhere");
        // move sends a stage id to MoveOpportunityStage for this opportunity.
        var move = (long stage) => client.PutAsync<bool>($"api/Opportunity/MoveOpportunityStage/{id}", new { pipelineStageId = stage });

        Assert.True((await move(next)).Result);
        Assert.Equal("Negotiation", (await client.GetAsync<GetOpportunityResDto>($"api/Opportunity/GetOpportunityById?id={id}")).Result!.PipelineStageName);
        // A stage from another pipeline, a missing stage and a missing opportunity are each
        // refused with a different message.
        Assert.Equal("Stage must belong to the same pipeline.", (await move(foreign)).Message);
        Assert.Equal("Pipeline stage not found.", (await move(999999)).Message);
        Assert.Equal("Not Found", (await client.PutAsync<bool>("api/Opportunity/MoveOpportunityStage/999999", new { pipelineStageId = next })).Message);
    }
}
