/*
 * Configures AutoMapper to build a Document entity from a create request, taking the file name,
 * size and content type from the uploaded file when there is one.
 */
using AutoMapper;
using PribeVik.Application.Common.Services.Documents.Dto;
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Application.Common.Mappings
{
    public class DocumentMappingProfile : Profile
    {
        /// <summary>
        /// Description fills both ShortDescription and LongDescription. With no file, OriginalName,
        /// Size and Type all map to null. Size is the byte length as text, so a 2048-byte upload
        /// gives "2048".
        /// </summary>
        public DocumentMappingProfile()
        {
            // Map CreateDocumentRequestDto to Document entity
            CreateMap<CreateDocumentRequestDto, Document>()
                .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id)) // Handle generated Id for Update/Delete
                .ForMember(dest => dest.ShortDescription, opt => opt.MapFrom(src => src.Description))
                .ForMember(dest => dest.OriginalName, opt => opt.MapFrom(src => src.File != null ? src.File.FileName : null))
                .ForMember(dest => dest.Size, opt => opt.MapFrom(src => src.File != null ? src.File.Length.ToString() : null))
                .ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.File != null ? src.File.ContentType : null))
                .ForMember(dest => dest.LongDescription, opt => opt.MapFrom(src => src.Description))
                .ForMember(dest => dest.Title, opt => opt.MapFrom(src => src.Title));
        }
    }
}
