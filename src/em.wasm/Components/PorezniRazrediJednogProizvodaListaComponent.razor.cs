/*
 * Shows one product's tax classes in a dense, striped MudBlazor simple table with name, valid-from
 * and edit-icon columns, building the render tree by hand. BuildRenderTree opens the table and
 * hands it RenderTable as child content. RenderTable writes the header and one row per entry
 * through RenderRow. When the list is empty, BuildRenderTree adds a centered text line after the
 * table instead of a message inside it.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using em.wasm.Models.Sifrarnici;

namespace em.wasm.Components
{
    public class PorezniRazrediJednogProizvodaListaComponent : ComponentBase
    {
        /// <summary>
        /// Defaults to an empty list, so both Count checks have a list to read when the parent
        /// passes nothing.
        /// </summary>
        [Parameter] public List<PorezniRazredProizvodResponse> ListaPoreznihRazredaJednogProizvoda { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSimpleTable>(0);
            builder.AddAttribute(1, "Dense", true);
            builder.AddAttribute(2, "Hover", true);
            builder.AddAttribute(3, "Bordered", false);
            builder.AddAttribute(4, "Striped", true);
            builder.AddAttribute(5, "Elevation", 0);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderTable);
            builder.CloseComponent();

            // An empty list still renders the table, showing the header over an empty body,
            // followed by this line.
            if (ListaPoreznihRazredaJednogProizvoda.Count == 0)
            {
                builder.OpenComponent<MudText>(23);
                builder.AddAttribute(24, "Typo", Typo.subtitle2);
                builder.AddAttribute(25, "Align", Align.Center);
                builder.AddAttribute(26, "Class", "mt-4");
                // Numbers 23 to 28 continue after those used inside the table, so each call site
                // in the file keeps its own sequence number.
                builder.AddAttribute(27, "ChildContent", (RenderFragment)(tekst => tekst.AddContent(28, "NEMA ZAPISA O POREZNIM RAZREDIMA")));
                builder.CloseComponent();
            }
        }

        private void RenderTable(RenderTreeBuilder table)
        {
            table.AddMarkupContent(7, "<thead><tr><th>Porezni razred</th>\r\n\t\t\t<th>Vrijedi od</th>\r\n\t\t\t<th>A</th></tr></thead>\r\n\t\t");
            table.OpenElement(8, "tbody");
            // This check only guards the loop. A foreach over an empty list would write no rows
            // anyway.
            if (ListaPoreznihRazredaJednogProizvoda.Count != 0)
            {
                foreach (var stavka in ListaPoreznihRazredaJednogProizvoda)
                {
                    RenderRow(table, stavka);
                }
            }
            table.CloseElement();
        }

        private static void RenderRow(RenderTreeBuilder table, PorezniRazredProizvodResponse stavka)
        {
            table.OpenElement(9, "tr");

            table.OpenElement(10, "td");
            table.AddContent(11, stavka.PorezniRazred.Naziv);
            table.CloseElement();

            table.AddMarkupContent(12, "\r\n\t\t\t\t\t\t");

            table.OpenElement(13, "td");
            // VrijediOd goes through AddContent with no format given here, so its default text
            // form is shown.
            table.AddContent(14, stavka.VrijediOd);
            table.CloseElement();

            table.AddMarkupContent(15, "\r\n\t\t\t\t\t\t");

            table.OpenElement(16, "td");
            table.OpenComponent<MudIcon>(17);
            table.AddAttribute(18, "Style", "cursor: pointer;");
            table.AddAttribute(19, "Size", Size.Small);
            table.AddAttribute(20, "Color", Color.Primary);
            table.AddAttribute(21, "Icon", Icons.Material.Filled.Edit);
            table.AddAttribute(22, "Title", "Izmjena");
            table.CloseComponent();
            table.CloseElement();

            table.CloseElement();
        }
    }
}
