namespace ALTENOR.Data.Business
{
    /// <summary>
    /// Double dispatch over the kinds of person: Person.Accept calls the Visit overload of the
    /// person's own type.
    /// </summary>
    public interface IPersonVisitor
    {
        void Visit(Person person);
        void Visit(PersonnelT personnel);
        void Visit(Customer customer);
    }
}
