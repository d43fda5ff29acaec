CREATE {path::subtype==type::table.temporary?TEMPORARY }TABLE {path::[owner].[name]}
(#foreach action with begin="\n" delimiter=",\n" indent="    " {<?>}#
)
