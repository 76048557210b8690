using System.Collections.Generic;
using LiteBlog.Components.Enums;

namespace LiteBlog.Components.Contracts
{
    /// <summary>A component that keeps entities of type T under keys of type U.</summary>
    public interface IComp<T, U>
    {
        List<T> Get();
        T Get(U id);
        MethodResult Create(T entity);
        MethodResult Update(string olid, T entity);
        MethodResult Delete(U id);
    }
}
