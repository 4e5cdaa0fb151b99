using System;
using System.Linq.Expressions;
using AutoMapper;

namespace DorraNor.Extensions
{
    /// <summary>
    /// Short forms of the AutoMapper member configuration used by the object mappers, and the
    /// object-to-model conversion through the static mapper set up by AutomapperSetup.
    /// </summary>
    public static class MappingExtensions
    {
        /// <summary>
        /// Leaves the destination member untouched by this map.
        /// </summary>
        public static IMappingExpression<TSource, TDestination> Ignore<TSource, TDestination>(
            this IMappingExpression<TSource, TDestination> map,
            Expression<Func<TDestination, object>> destinationMember)
        {
            return map.ForMember(destinationMember, options => options.Ignore());
        }

        /// <summary>
        /// Fills the destination member from the source expression instead of the member of the
        /// same name.
        /// </summary>
        public static IMappingExpression<TSource, TDestination> MapProperties<TSource, TDestination, TMember>(
            this IMappingExpression<TSource, TDestination> map,
            Expression<Func<TDestination, object>> destinationMember,
            Expression<Func<TSource, TMember>> sourceMember)
        {
            return map.ForMember(destinationMember, options => options.MapFrom(sourceMember));
        }

        /// <summary>
        /// Maps the object to a new TModel with the map registered for the object's runtime type.
        /// A null source gives null.
        /// </summary>
        public static TModel ToModel<TModel>(this object source)
        {
            if (source == null)
            {
                return default(TModel);
            }

            return (TModel)Mapper.Map(source, source.GetType(), typeof(TModel));
        }
    }
}
