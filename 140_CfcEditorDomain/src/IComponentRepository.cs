/*
 * Declares storage operations for components keyed by Guid, with lookup by name, listing all
 * components and bool results from add, update and remove.
 */
using System;
using System.Collections.Generic;

namespace CfcEditor.Domain;

public interface IComponentRepository
{
    bool Add(Component component);
    Component GetById(Guid componentId);
    IReadOnlyCollection<Component> GetByName(string name);
    IReadOnlyCollection<Component> GetAll();
    bool Update(Component component);
    bool Remove(Guid componentId);
    bool Contains(Guid componentId);
}
