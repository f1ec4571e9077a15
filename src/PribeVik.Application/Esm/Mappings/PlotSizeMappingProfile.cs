/*
 * Maps create and update request DTOs onto the PlotSize entity and the entity onto create, single
 * and list response DTOs, all by AutoMapper's default member-name matching with no custom rules.
 */
using AutoMapper;
using PribeVik.Application.Esm.Services.PlotSizes.Dtos;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings;

public class PlotSizeMappingProfile : Profile
{
    public PlotSizeMappingProfile()
    {
        CreateMap<CreatePlotSizeReqDto, PlotSize>();
        CreateMap<UpdatePlotSizeReqDto, PlotSize>();
        CreateMap<PlotSize, CreatePlotSizeResDto>();
        CreateMap<PlotSize, GetPlotSizeResDto>();
        CreateMap<PlotSize, GetPlotSizeListResDto>();
    }
}
